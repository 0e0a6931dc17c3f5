/*
 * Keeps the listed objects alive across scene loads. resetLevel destroys them again.
 */
using UnityEngine;

public class DontDestroyOnLoadScene : MonoBehaviour
{
    public GameObject[] objects;

    private void Awake()
    {
        foreach (GameObject obj in objects)
        {
            DontDestroyOnLoad(obj);
        }
    }

    public void resetLevel()
    {
        // Nothing is destroyed unless an object named "Player" exists in the scene.
        if (GameObject.Find("Player") != null)
        {
            foreach (GameObject obj in objects)
            {
                Destroy(obj);
            }
        }
    }
}
