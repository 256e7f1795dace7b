/*
 * Eases a loading bar toward the step number that GameStatus.Load reports. The fill rate is
 * (target − current + 1) per second; for example, target 10 at 4 fills 7 per second. The bar keeps
 * creeping when caught up, and the object hides itself once the bar is full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    [SerializeField]
    private Slider loadingBar;
    private int value;

    private void Start() {
        gameObject.SetActive(true);

        StartCoroutine(GoToLoadPos());
    }
    public void SetLoadingValue(int v){
        value = v;
    }

    IEnumerator GoToLoadPos(){
        while(loadingBar.value < loadingBar.maxValue){
            float dist = value - loadingBar.value + 1;
            loadingBar.value = loadingBar.value + (dist * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
    }
}
