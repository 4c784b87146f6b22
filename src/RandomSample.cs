using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one driver on the laptop, picked at random from Characters, and hides the others.
/// </summary>
public class RandomSample : MonoBehaviour
{
    public List<GameObject> Characters;

    public void RandomizeCharacter()
    {
        int pick = Random.Range(0, Characters.Count);
        for (int i = 0; i < Characters.Count; i++)
        {
            Characters[i].SetActive(i == pick);
        }
    }
}
