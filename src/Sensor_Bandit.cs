/*
 * Counts the colliders inside a trigger and reports contact while that count is positive, unless
 * Disable has muted it.
 */
using UnityEngine;

public class Sensor_Bandit : MonoBehaviour
{
    private int m_ColCount = 0;
    private float m_DisableTimer;

    private void OnEnable()
    {
        m_ColCount = 0;
    }
    // Check if sensor contains object
    public bool State()
    {
        // Disable sets this timer and Update counts it down, so State returns false until that
        // many seconds pass.
        if (m_DisableTimer > 0)
            return false;
        return m_ColCount > 0;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        m_ColCount++;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        m_ColCount--;
    }

    private void Update()
    {
        m_DisableTimer -= Time.deltaTime;
    }

    public void Disable(float duration)
    {
        m_DisableTimer = duration;
    }
}
