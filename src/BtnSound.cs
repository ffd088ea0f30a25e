/*
 * Adds the click sound to its GameObject's Button, and removes itself when there is no Button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BtnSound : MonoBehaviour
{

    void Start()
    {
        if (!GetComponent<Button>())
        {
            Destroy(this);
            return;
        }
        GetComponent<Button>().onClick.AddListener(delegate () {
            AudioManager.instance.Click();
        });
    }

}
