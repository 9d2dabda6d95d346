/*
 * Runs the title screen. The ufo bobs up to 0.25 units above its start at half the speed of the
 * in-game ufo's bob; Space loads the main scene and Escape quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleUFO : UnitManager
{
    Vector3 origin;
    void Start()
    {
        origin = this.gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.position = new Vector3(transform.position.x, origin.y + Mathf.PingPong(Time.time / 2, 0.25f), transform.position.z);
        if(Input.GetKeyDown(KeyCode.Space)){
            SceneManager.LoadScene("main");
        }else if(Input.GetKeyDown(KeyCode.Escape)){
            Application.Quit();
        }
    }

}
