using UnityEngine;

public class BounceTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Any 2D collision counts as a bounce and ends a glide in progress.
        FindObjectOfType<BounceAchievement>().Bounce();
        if (FindObjectOfType<GlideAchievement>())
        {
            FindObjectOfType<GlideAchievement>().glideInProgress = false;
        }
    }
}
