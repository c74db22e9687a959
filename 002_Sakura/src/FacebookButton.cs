/*
 * Opens a fixed Facebook page through Application.OpenURL when called.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour
{
    public void OpenFacebookUrl()
    {
        Application.OpenURL("https://www.facebook.com/exampledev/");
    }
}
