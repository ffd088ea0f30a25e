/*
 * Plays a short scale animation under a collected note, then destroys itself. With typeId 1 the
 * object starts at scale 1.5 and shrinks toward zero with the solid object shown. With typeId 2 it
 * starts at zero, grows toward 1.5, then swaps the solid object for the hollow one.
 */
using UnityEngine;

public class BottomEffect : MonoBehaviour
{
    /// <summary>
    /// 1表示2D中的物体
    /// 2表示粒子效果中的物体
    /// </summary>
    public int typeId = 1;
    public GameObject shixin;
    public GameObject kongxin;
    private bool isFinish;

    private void Start()
    {
        if(shixin) shixin.SetActive(false);
        if(kongxin) kongxin.SetActive(false);

        if (typeId == 1)
        {
            //基础药水效果是在2D地板上缩小
            transform.localScale = Vector3.one * 1.5f;
        }
        else if (typeId == 2)
        {
            //follow药水效果是在2D的地板上逐渐变大
            transform.localScale = Vector3.zero;
        }
    }

    private void Update()
    {
        if (isFinish) return;

        if (typeId == 1)
        {
            if (!shixin.activeSelf) shixin.SetActive(true);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 5 * Time.deltaTime);
            // Lerp only approaches its goal, so this relies on Vector3 equality being approximate.
            // isFinish then keeps later frames from scheduling another Destroy.
            if (transform.localScale == Vector3.zero)
            {
                isFinish = true;
                Destroy(gameObject, 0.2f);
            }
        }

        if (typeId == 2)
        {
            if (!shixin.activeSelf) shixin.SetActive(true);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 1.5f, 25 * Time.deltaTime);
            if (transform.localScale == Vector3.one * 1.5f)
            {
                isFinish = true;
                shixin.SetActive(false);
                kongxin.SetActive(true);
                Destroy(gameObject, 0.4f);
            }
        }
    }
}
