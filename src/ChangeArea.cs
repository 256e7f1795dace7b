using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides this area sideways in steps of 6 world units per page, between minPage and maxPage, and
/// keeps the two buttons' interactable state matching the page.
/// </summary>
public class ChangeArea : MonoBehaviour
{
    /// <summary>
    /// The current page
    /// </summary>
    private int page;

    /// <summary>
    /// The right limit of the area
    /// </summary>
    private int maxPage;

    /// <summary>
    /// The left limit of the area
    /// </summary>
    private int minPage;

    /// <summary>
    /// Next and Prev Buttons
    /// </summary>
    [SerializeField] private Button nextButton;
    /// <summary>
    /// Both buttons are refreshed by the same page checks in Start, NextPage, PreviousPage and
    /// IncreaseMaxPage, so a change to the limit rules has to be made in all four.
    /// </summary>
    [SerializeField] private Button prevButton;

    /// <summary>
    /// The target that the area goes to
    /// </summary>
    private Vector2 targetPos;

    /// <summary>
    /// The area change sound
    /// </summary>
    AudioSource audio;

    // Start is called before the first frame update
    void Start()
    {
        //Gets the audio
        audio = GetComponent<AudioSource>();

        //If it reaches the limit to the right
        if(page >= maxPage) {
            //Sets the next button to not interactable
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwsie make it interactable
            nextButton.GetComponent<Button>().interactable = true;
        }

        //If it reaches the limit to the left
        if(page <= minPage) {
            //Set the prev button to not interactable
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwise make it interactable
            prevButton.GetComponent<Button>().interactable = true;
        }

        //Starts the change page coroutine
        StartCoroutine(ChangePage());
    }

    /// <summary>
    /// Speed is fixed once at the start as distance squared plus 0.1, e.g. a 6-unit move runs at
    /// 36.1 units per second; the 0.1 keeps it moving when the distance is zero.
    /// </summary>
    IEnumerator ChangePage() 
    {
        //Plays the sound
        audio.Play();
        
        //Gets the speed
        float speed = Mathf.Pow(Vector2.Distance(transform.position, targetPos), 2) + 0.1f;

        //Continually moves the area until it reaches the target pos
        while(new Vector2(transform.position.x, transform.position.y) != targetPos) {

            //Moves the area
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            // A new call starts another copy of this coroutine without stopping the old one, so
            // two copies can move toward the same latest targetPos at once.
            yield return new WaitForSeconds(0.01f);
        }   
    }

    /// <summary>
    /// Goes to the next page
    /// </summary>
    public void NextPage() 
    {
        //Adds to the page
        page += 1;

        //If it reaches the limit to the right
        if(page >= maxPage) {
            //Make the next button not interactable
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwise make it interactable
            Debug.Log("Interactable");
            // The page can grow past maxPage only if the button is clicked while still enabled,
            // since this method does no clamping of its own.
            nextButton.GetComponent<Button>().interactable = true;
        }

        //If it reaches the limit to the left
        if(page <= minPage) {
            //Make the prev button not interactable
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwise make it interactable
            prevButton.GetComponent<Button>().interactable = true;
        }

        //Sets the target to the next area
        targetPos = new Vector2(page * 6, 0);

        //Starts the ChangePage coroutine
        StartCoroutine(ChangePage());
    }

    /// <summary>
    /// Goes to the previous page
    /// </summary>
    public void PreviousPage() 
    {
        //Removes a page
        page -= 1;

        //If it reaches the limit to the right
        if(page >= maxPage) {
            //Sets the nextButton to not interactable
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwise make it interactable
            nextButton.GetComponent<Button>().interactable = true;
        }

        //If it reaches the limit to the left
        if(page <= minPage) {
            //Make the prevButton not interactable
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwise make it interactable
            prevButton.GetComponent<Button>().interactable = true;
        }

        //Sets the target to the previous area
        targetPos = new Vector2(page * 6, 0);

        //Starts the ChangePage coroutine
        StartCoroutine(ChangePage());
    }

    /// <summary>
    /// Increases the right limit of the area
    /// </summary>
    /// <param name="p"></param>
    public void IncreaseMaxPage(int p) 
    {
        //If the recieved max page is higher than the max page
        if(p > maxPage) {
            //Makes the max page the recieved page
            maxPage = p;
        }

        //If it reaches the limit to the right
        if(page >= maxPage) {
            //Make the next button not interactable
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwise make it interactable
            nextButton.GetComponent<Button>().interactable = true;
        }

        //If it reaches the limit to the left
        if(page <= minPage) {
            //Make the prev button not interactable
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            //Otherwise make it interactable
            prevButton.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Evolver uses page multiplied by 6 for the same area offset, so both sides must keep the same
    /// page width.
    /// </summary>
    public int GetPage() 
    {
        return page;
    }

    /// <summary>
    /// 0 disables the previous button and 1 the next one; any other value does nothing.
    /// </summary>
    public void DisableButton(int b)
    {
        if(b == 0) 
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else if (b == 1) 
        {
            nextButton.GetComponent<Button>().interactable = false;
        }
    }
}
