using UnityEngine;
using UnityEngine.UI;

public class FlashingImage : MonoBehaviour
{
    public float showTime;
    public float pauseTime;
    private float timeElapsed;

    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
        timeElapsed += Time.deltaTime;
        // The image is shown for showTime, then hidden for pauseTime. The timer resets on each
        // switch, so overshoot is dropped.
        if(GetComponent<Image>().enabled)
        {
            if(timeElapsed > showTime)
            {
                GetComponent<Image>().enabled = false;
                timeElapsed = 0;
            }
        }
        else if(timeElapsed > pauseTime)
        {
            GetComponent<Image>().enabled = true;
            timeElapsed = 0;
        }
    }
}
