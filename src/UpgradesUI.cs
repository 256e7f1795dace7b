/*
 * Slides the upgrades panel between y -10 and 0 on each toggle. The target x is the current
 * ChangeArea page times 6, so the panel follows the visible page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradesUI : MonoBehaviour
{
    private ChangeArea changeArea;

    private float[] yPosition = new float[2];
    private int posIndex;
    void Start()
    {
        changeArea = FindObjectOfType<ChangeArea>();
        yPosition[0] = -10;
        yPosition[1] = 0;
        transform.position = new Vector2(0, -10);
    }

    public void ToggleUpgrades(){
        // Stops a slide still running, so that two never pull the panel toward opposite ends.
        StopAllCoroutines();
        StartCoroutine(ToggleMenu());
    }
    IEnumerator ToggleMenu(){
        if(posIndex == 0){
            posIndex = 1;
        }else{
            posIndex = 0;
        }

        // On page 2, for example, the target is (12, 0) when opening, and z is ignored.
        Vector2 targetPos = new Vector2(changeArea.GetPage()*6, yPosition[posIndex]);
        float distance = Vector2.Distance(transform.position, targetPos);
        // Speed is the squared starting distance plus 0.1 units per second, so long slides move
        // fast and short ones slowly.
        float speed = Mathf.Pow(distance, 2) + 0.1f;

        while(new Vector2(transform.position.x, transform.position.y) != targetPos){
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }
}
