/*
 * Ship state: health starts at 100, and damage that brings it to zero or below marks the player
 * dead.
 */
using UnityEngine;

public class playerData : MonoBehaviour
{
	public bool playerIsDead;
	public bool visionBoost;
	public int health = 100;

	public void dealDamage(int damage)
	{
		health -= damage;
		if (health <= 0)
		{
			playerIsDead = true;
		}
	}
}
