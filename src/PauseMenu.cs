/*
 * Pause menu driven by the Menu input action. PauseOrResume toggles the static isPaused flag,
 * player control, the UI and Time.timeScale. Restart, LoadMenu and quitGame each clear the pause
 * state, start a fade and then reload, switch or quit from a coroutine. Player components are
 * looked up in Start, so those methods need Start to have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class PauseMenu : MonoBehaviour
{

    InputControls controls;

    void Awake()
    {
        controls = new InputControls();
        controls.Gameplay.Menu.performed += ctx => PauseOrResume();
    }
    private void OnEnable()
    {
        // The action map is enabled and disabled with the component, so Menu presses only arrive
        // while it is active.
        controls.Gameplay.Enable();
    }
    private void OnDisable()
    {
        controls.Gameplay.Disable();
    }

    /// <summary>
    /// Static, so every instance and other classes share one pause flag.
    /// </summary>
    public static bool isPaused = false;
    public GameObject pauseMenuUI;
    PlayerState playerState;
    PlayerHealth playerHealth;
    PlayerCombat playerCombat;
    PlayerMovement playerMovement;
    Animator fadeSystem;
    Transform playerTransform;
    void Start()
    {
        fadeSystem = GameObject.Find("FadeSystem").GetComponent<Animator>();
        playerHealth = GameObject.Find("Player").GetComponent<PlayerHealth>();
        playerState = GameObject.Find("Player").GetComponent<PlayerState>();
        playerCombat = GameObject.Find("Player").GetComponent<PlayerCombat>();
        playerMovement = GameObject.Find("Player").GetComponent<PlayerMovement>();
        playerTransform = GameObject.Find("Player").transform;
    }
    public void PauseOrResume()
    {
        // Presses are ignored in the scene named "Menu".
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            if (isPaused)
            {
                playerCombat.enabled = true;
                playerMovement.enabled = true;
                pauseMenuUI.SetActive(false);
                Time.timeScale = 1f;
                isPaused = false;
            }
            else
            {
                playerCombat.enabled = false;
                playerMovement.enabled = false;
                EventSystem eventsystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
                // Clearing first makes the next call a real change, since the EventSystem skips
                // selecting the object already selected.
                eventsystem.SetSelectedGameObject(null);
                pauseMenuUI.SetActive(true);
                // The UI is activated first because GameObject.Find does not return inactive
                // objects.
                Button resume = GameObject.Find("ResumeButton").GetComponent<Button>();
                eventsystem.SetSelectedGameObject(resume.gameObject);
                Time.timeScale = 0f;
                isPaused = true;
            }
        }
    }

    public void Restart()
    {
        playerCombat.enabled = true;
        playerMovement.enabled = true;
        pauseMenuUI.SetActive(false);
        isPaused = false;
        playerHealth.ResetLevel();
        // Time.timeScale is set back to 1 inside restartCo before its wait; at 0 a scaled
        // WaitForSeconds would never finish.
        StartCoroutine(restartCo());
    }

    IEnumerator restartCo()
    {
        playerTransform.SetParent(null);
        // The player is unparented first because DontDestroyOnLoad acts on root objects; this
        // keeps the player across the reload.
        DontDestroyOnLoad(playerTransform.gameObject);
        fadeSystem.SetTrigger("FadeIn");
        Time.timeScale = 1f;
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void LoadMenu()
    {
        playerState.SavePlayer();
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        isPaused = false;
        StartCoroutine(loadMenuCo());
    }

    IEnumerator loadMenuCo()
    {
        fadeSystem.SetTrigger("FadeIn");
        yield return new WaitForSeconds(0.8f);
        // This runs after the 0.8 s fade and just before the Menu scene loads.
        GameObject.Find("GameManager").GetComponent<DontDestroyOnLoadScene>().resetLevel();
        SceneManager.LoadScene("Menu");
    }

    public void quitGame()
    {
        pauseMenuUI.SetActive(false);
        // Looked up again here instead of relying on the copy from Start.
        playerState = GameObject.Find("Player").GetComponent<PlayerState>();
        playerState.SavePlayer();
        Time.timeScale = 1f;
        StartCoroutine(quitGameCo());
    }
    IEnumerator quitGameCo()
    {
        fadeSystem.SetTrigger("FadeIn");
        yield return new WaitForSeconds(1f);
        Application.Quit();
    }

}
