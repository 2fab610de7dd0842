/*
 * Plain wave state fields that other components read and change; it holds no logic.
 */
using UnityEngine;

public class WaveControl : MonoBehaviour
{
	public int numberSubsCurrentAlive;
	public int numberOfSubsSpawned;
	public bool nextWaveReady;
	public float subFadeTime;
}
