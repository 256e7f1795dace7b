/*
 * Slides the generation info panel between a hidden y of -10.6 and a shown y of 0, and lets the
 * player drag it vertically. GameStatus calls SpawnPanel to reveal panels and RespawnPanels to
 * refresh their figures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenInfoUI : MonoBehaviour
{
    private GameStatus gameStatus;
    private Camera camera;

    [SerializeField]
    private GenInfoPanel[] genInfoPanel = new GenInfoPanel[11];
    [SerializeField]
    private Canvas genInfoCanvas;
    
    private float[] yPosition = new float[2];
    private int posIndex;

    private float minYPos;
    private float maxYPos = 22;
    private float posOffset;

    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();
        camera = FindObjectOfType<Camera>();
        yPosition[0] = -10.6f;
        yPosition[1] = 0f;
        transform.position = new Vector2(transform.position.x, yPosition[0]);
    }

    public void ToggleGenInfo(){
        // Stops a slide still running, so that two never pull the panel toward opposite ends.
        StopAllCoroutines();
        StartCoroutine(ToggleMenu());
    }

    /// <summary>
    /// Each call flips the target end. The speed is the squared starting distance plus 0.1 units
    /// per second, so a full slide of 10.6 moves at about 112.5 units per second. A reversal that
    /// starts partway moves much slower.
    /// </summary>
    IEnumerator ToggleMenu(){
        if(posIndex == 0){
            posIndex = 1;
        }else{
            posIndex = 0;
        }

        Vector3 targetPos = new Vector2(transform.position.x, yPosition[posIndex]);
        float distance = Vector2.Distance(transform.position, targetPos);
        float speed = Mathf.Pow(distance, 2) + 0.1f;

        // Exact equality is reached because MoveTowards lands on the target once the remaining
        // distance is within one step.
        while(transform.position != targetPos){
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void SpawnPanel(int gen){
        genInfoPanel[gen].gameObject.SetActive(true);
    }

    public void RespawnPanels(){
        // Refreshes panels 0 to 9 only.
        for(int i = 0; i < 10; i++){
            genInfoPanel[i].CollectPanelInfo();
        }
    }
    
    private void OnMouseDown()
    {
        // Records the gap between the panel and the pointer so that dragging keeps the grab point
        // under the pointer instead of jumping.
        posOffset = transform.position.y - camera.ScreenToWorldPoint(Input.mousePosition).y;
    }

    private void OnMouseDrag() {
        // The panel follows the pointer only while inside minYPos (0 unless set) and maxYPos 22.
        // Once a drag carries it past a bound, the next drag frame puts it back on that bound.
        if(gameObject.transform.position.y >= minYPos && gameObject.transform.position.y <= maxYPos){
            transform.position = new Vector2(transform.position.x, camera.ScreenToWorldPoint(Input.mousePosition).y + posOffset);
        }else{
            if(gameObject.transform.position.y < minYPos){
                gameObject.transform.position = new Vector2(transform.position.x, minYPos);
            }else if(gameObject.transform.position.y > maxYPos){
                gameObject.transform.position = new Vector2(transform.position.x, maxYPos);
            }
        }
    }
}
