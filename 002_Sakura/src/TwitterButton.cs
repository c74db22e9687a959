/*
 * Opens a fixed Twitter page through Application.OpenURL when called.
 */
using UnityEngine;

public class TwitterButton : MonoBehaviour
{
    public void OpenTwitterUrl()
    {
        Application.OpenURL("https://twitter.com/exampledev/");
    }
}
