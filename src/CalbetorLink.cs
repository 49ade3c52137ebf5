/*
 * Opens a fixed web page in the browser when this object's collider is clicked or tapped.
 */
using UnityEngine;

public class CalbetorLink : MonoBehaviour
{
    private void OnMouseDown()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
    }
}
