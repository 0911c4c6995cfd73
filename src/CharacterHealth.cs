/*
 * Keeps a character's health between 0 and maxHealth and shows it on a slider and a "current/max"
 * text. The slider and text arrive through the HealthBar and HealthText setters, which must run
 * before Start because Start writes to both.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterHealth : MonoBehaviour
{
    public int maxHealth;
    public int currentHealth;

    Animator animator;

    Slider healthBar;
    public Slider HealthBar { set { healthBar = value; } }
    Text healthText;

    public Text HealthText { set { healthText = value; } } 

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();

        currentHealth = maxHealth;

        healthBar.maxValue = maxHealth;
        healthBar.value = maxHealth;

        healthText.text = currentHealth.ToString() + "/" + maxHealth.ToString();
    }

    /// <summary>
    /// A positive value lowers health and a negative one heals, and the result is clamped. With
    /// current 3 and damage 5 the result is 0; with 95 of 100 and damage -10 the result is 100.
    /// </summary>
    public void ChangeHealthValue(int damage)
    {
        if (currentHealth - damage < 0)
        {
            currentHealth = 0;
        }
        else if (currentHealth - damage > maxHealth)
        {
            currentHealth = maxHealth;
        }
        else
        {
            currentHealth -= damage;
        }

        UpdateHealthDisplay();
    }

    private void UpdateHealthDisplay()
    {
        healthBar.value = currentHealth;
        healthText.text = currentHealth.ToString() + "/" + maxHealth.ToString();
    }
}
