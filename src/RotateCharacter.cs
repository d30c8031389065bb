/*
 * Spins the object around its own up axis at 45 degrees per second, but only when the SkillUpgrade
 * scene is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RotateCharacter : MonoBehaviour
{
    private void Start()
    {
        if (SceneManager.GetActiveScene().name.Equals(SceneName.SkillUpgrade.ToString()))
        {
            StartCoroutine(RotateObject());
        }
    }

    IEnumerator RotateObject()
    {
        while (true)
        {
            transform.Rotate(transform.up, 45F * Time.deltaTime);
            yield return null;
        }
    }

}
