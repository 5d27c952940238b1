/*
 * Makes an ambush enemy run away after the delay given to Init, then destroys its GameObject half
 * that delay later.
 */
using UnityEngine;

public class AmbushEnemy : MonoBehaviour {
    float delay;

    void OnDestroy()
    {
        CancelInvoke();
    }

    public void Init(float delay)
    {
        this.delay = delay;
        Invoke("GoBack", delay);
    }

    void GoBack()
    {
        if(GetComponent<Enemy>())
        {
            Enemy enemy = GetComponent<Enemy>();
            enemy.RunAway();
            Invoke("RemoveEnemy", delay / 2f);
        }
    }

    void RemoveEnemy()
    {
        Destroy(gameObject);
    }
}
