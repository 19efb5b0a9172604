/*
 * Shows MD at start; a left click whose mouse ray hits LSB hides MD, shows Loading, and after two
 * seconds replaces Loading with the gameplay objects, enabling the pause collider and the main
 * camera's TimeController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelStart : MonoBehaviour
{
    public GameObject MD;
    public GameObject LSB;
    public GameObject Loading;
    public GameObject pizzaWalkChar;
    public GameObject gamescontrols;
    public Camera cam;
    RaycastHit hit;
    Ray ray;

    // Start is called before the first frame update
    void Start()
    {
        MD.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        ray = cam.ScreenPointToRay(Input.mousePosition);
        // The button check comes first, so the raycast only runs on frames with a click.
        if(Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit))
        {
            if(hit.collider.gameObject == LSB)
            {
                MD.SetActive(false);
                Loading.SetActive(true);
                StartCoroutine("levelStart");
            }
        }
    }

    IEnumerator levelStart()
    {
        // Loading stays visible for two seconds of scaled game time before gameplay is enabled.
        yield return new WaitForSeconds(2);
        Loading.SetActive(false);
        GameObject.FindWithTag("pause").GetComponent<BoxCollider>().enabled = true;
        GameObject.FindWithTag("MainCamera").GetComponent<TimeController>().enabled = true;
        pizzaWalkChar.SetActive(true);
        gamescontrols.SetActive(true);
    }
}
