using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coin sprite that drops a random distance, waits one second and then destroys itself.
/// </summary>
public class CurrencyDrop : MonoBehaviour
{
    //The animator for death changes.
    Animator animator;

    //The length that the currency can drop down.
    private float length;

    /// <summary>
    /// Has to be called right after Instantiate, because nothing else sets the animator or starts
    /// the drop; l is the largest distance it can fall.
    /// </summary>
    public void fStart(float l) 
    {
        //Gets the animator.
        animator = GetComponent<Animator>();

        //Sets the length that the currency can drop down.
        length = l;

        //Starts the Die coroutine.
        StartCoroutine(Die());
    }

    /// <summary>
    /// Actually plays the animation and then destrys the object
    /// </summary>
    /// <returns></returns>
    public IEnumerator Die() 
    {
        //Get the target position for which the currency will move to.
        Vector2 targetPos = new Vector2(transform.position.x + Random.Range(-0.5f, 0.5f), transform.position.y + Random.Range(0, -length));

        //Plays animation
        animator.Play("CurrencyDrop", 0, 0.25f);

        //While it hasn't reached the target position
        while(new Vector2(transform.position.x, transform.position.y) != targetPos) 
        {
            //Moves the currency to the target position with an adjusting speed
            //The farther the direction, the faster it moves.
            float moveSpeed = Vector2.Distance(transform.position, targetPos) + 2f;
            // The speed is the remaining distance plus 2, so it slows as it gets close but never
            // drops below 2 units per second, and the exact equality test in the loop still ends.
            transform.position = Vector2.MoveTowards(transform.position, targetPos, moveSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        //Adds a delay for better juice
        yield return new WaitForSeconds(1f);
        
        //Destroys itself
        Destroy(gameObject);
    }
}
