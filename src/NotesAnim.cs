/*
 * Draws each note toward the player while the static isAdsorbed flag is on and the note is within
 * adsorbDistance, only during Playing, and destroys it once the player's box touches it.
 */
using UnityEngine;

/// <summary>
/// 音符,被磁铁吸附时飞向玩家,被玩家收集后消失
/// </summary>
public class NotesAnim : MonoBehaviour
{
    //是否吸附音符
    public static bool isAdsorbed;
    //吸附范围
    public float adsorbDistance = 8;
    //玩家
    private Transform player;

    void Start()
    {
        player = GameObject.FindWithTag("Player").transform;
    }

    void Update()
    {
        if (GameGlobal.gameState != GameState.Playing) return;
        //飞向玩家
        if (isAdsorbed && Vector3.Distance(transform.position, player.position) <= adsorbDistance)
        {
            // Closes 10 times deltaTime of the gap each frame, a third at 30 fps.
            transform.position = Vector3.Lerp(transform.position, player.position, 10 * Time.deltaTime);
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        //被玩家收集
        if (c.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
    }
}
