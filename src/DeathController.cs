using UnityEngine;

public class DeathController: MonoBehaviour
{
    LevelController lc;
    // Start is called before the first frame update
    void Start()
    {
        lc = FindObjectOfType<LevelController>();
    }

    /// <summary>
    /// Any collision ends the run, whatever the other collider is.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision){
        lc.Lose();
    }
}
