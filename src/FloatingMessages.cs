/*
 * Shows a UI text that starts at its parent's center, rises and fades, then destroys itself after
 * lifeTime seconds. GUIController.ShowFloatingMessage creates these for reward pop-ups such as
 * "+100".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FloatingMessages : MonoBehaviour
{
    public float speed = 100.0f;
    public float lifeTime = 2.0f;

    private RectTransform myRectTransform;
    private Text myText;
    private float alpha = 1f;

    private IEnumerator Start()
    {
        myRectTransform = GetComponent<RectTransform>();
        myText = GetComponent<Text>();

        myRectTransform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }
    
    private void Update() 
    {
        // The text rises speed units per second in its parent's space.
        myRectTransform.localPosition = new Vector3(myRectTransform.localPosition.x, myRectTransform.localPosition.y + Time.deltaTime * speed, myRectTransform.localPosition.z);

        // Alpha drops 1 per second, so the white text is fully clear after one second while the
        // object lives for lifeTime.
        alpha -= Time.deltaTime;
        myText.color = new Color(1f, 1f, 1f, alpha);
    }
}
