/*
 * Shows a UI text at its parent's center that grows and fades, then destroys itself after lifeTime
 * seconds. GUIController.ShowExpandingMessage creates these and fills in the text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExpandingMessages : MonoBehaviour
{
    public Color color;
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
        // Each axis grows by speed per second, so with speed 100 the scale gains 100 every second.
        myRectTransform.localScale = new Vector3(myRectTransform.localScale.x + Time.deltaTime * speed, myRectTransform.localScale.y + Time.deltaTime * speed, myRectTransform.localScale.z + Time.deltaTime * speed);

        // Alpha drops 0.5 per second and reaches 0 exactly at the default 2-second lifetime. Only
        // the RGB of color is used.
        alpha -= Time.deltaTime * 0.5f;
        myText.color = new Color(color.r, color.g, color.b, alpha);
    }
}
