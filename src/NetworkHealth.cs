/*
 * Drives a world-space health bar that turns to face the main camera each frame. Init sets the
 * range from 0 to the given health and remembers the bar's starting color. SetCurrentValue turns
 * it red at 10 or below and yellow from 11 to 30, and hides it at zero or below. SetDefaultColor
 * restores the remembered color.
 */
using UnityEngine;
using EnergyBarToolkit;

public class NetworkHealth : MonoBehaviour
{
	public EnergyBar energyBar = null;

	Color defaultColor = Color.white;

	void Update()
	{
		if(gameObject.activeSelf)
		{
			energyBar.transform.LookAt(Camera.main.transform);
		}
	}

	public void Init(int health)
	{
		energyBar.SetValueMax(health);
		energyBar.SetValueMin(0);
		energyBar.SetValueCurrent(health);
		// White doubles as "not captured yet", so the color is read on the first Init only, unless
		// the bar itself is white.
		if(defaultColor == Color.white)
		{
			var filled = energyBar.gameObject.GetComponent<FilledRendererUGUI>();
			defaultColor = filled.spriteBarColor;
		}
	}

	public void SetDefaultColor()
	{
		var filled = energyBar.gameObject.GetComponent<FilledRendererUGUI>();
		filled.spriteBarColor = defaultColor;
	}

	public void SetCurrentValue(int updatedHealth)
	{
		energyBar.SetValueCurrent(updatedHealth);
		var filled = energyBar.gameObject.GetComponent<FilledRendererUGUI>();
		if(updatedHealth <= 10)
		{
			if(filled.spriteBarColor != Color.red)
			{
				filled.spriteBarColor = Color.red;
			}
		}
		else if(updatedHealth <= 30 && updatedHealth > 10)
		{
			if(filled.spriteBarColor != Color.yellow)
			{
				filled.spriteBarColor = Color.yellow;
			}
		}
		if(updatedHealth <= 0)
		{
			energyBar.gameObject.SetActive(false);
		}
	}
}
