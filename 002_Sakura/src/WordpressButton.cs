/*
 * Opens a fixed blog address through Application.OpenURL when called.
 */
using UnityEngine;

public class WordpressButton : MonoBehaviour
{
    public void OpenWordpressUrl()
    {
        Application.OpenURL("http://exampledev.example/devblog/");
    }
}
