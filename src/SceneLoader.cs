/*
 * Switches between the Start and Game scenes by name, and on Escape saves the current GameStatus
 * and quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void StartGame(){
        SceneManager.LoadScene("Game");
    }

    public void LoadStart(){
        SceneManager.LoadScene("Start");
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape)){
            SaveSystem.SaveData(FindObjectOfType<GameStatus>());
            Application.Quit();
        }
    }
}
