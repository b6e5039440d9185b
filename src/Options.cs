/*
 * On scene load, reads the saved graphics choice from PlayerPrefs and sets two authored object
 * sets, the camera's far clip distance and the Unity quality level to match, then logs one
 * analytics event naming the level used. Low and Normal toggle the objects identically and differ
 * only in clip distance and quality index. DisableAllEnvironment works apart from this, hiding a
 * third list on demand.
 */
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine;

public class Options : MonoBehaviour {

    public GraphicsQlty graphicsQlty;

    public GameObject[] lowQltyObjects;
    public GameObject[] highQltyObjects;

    public GameObject[] allObjects;

    public Camera cam;

    void Awake()
    {

        // Missing key reads as Normal; a value matching no enum member skips every branch, leaving
        // scene settings unchanged.
        graphicsQlty = (GraphicsQlty)PlayerPrefs.GetInt("GraphicsQlty", (int)GraphicsQlty.Normal);

        if (graphicsQlty == GraphicsQlty.Low)
        {
            foreach (GameObject obj in lowQltyObjects)
            {
                obj.SetActive(true);
            }

            foreach (GameObject obj in highQltyObjects)
            {
                obj.SetActive(false);
            }

            // Low cuts the far clip to 250 units instead of 300, so distant geometry stops
            // rendering sooner.
            cam.farClipPlane = 250f;
            // Indices 0, 1 and 2 select entries by their order in the project's Quality settings.
            QualitySettings.SetQualityLevel(0);
            Analytics.CustomEvent("Level Loaded with Low Graphics");
        }

        else if (graphicsQlty == GraphicsQlty.Normal)
        {
            foreach (GameObject obj in lowQltyObjects)
            {
                obj.SetActive(true);
            }

            foreach (GameObject obj in highQltyObjects)
            {
                obj.SetActive(false);
            }

            cam.farClipPlane = 300f;
            QualitySettings.SetQualityLevel(1);
            Analytics.CustomEvent("Level Loaded with Normal Graphics");
        }

        else if (graphicsQlty == GraphicsQlty.High)
        {
            // High is the only branch that hides the low-quality set and shows the high-quality
            // one.
            foreach (GameObject obj in lowQltyObjects)
            {
                obj.SetActive(false);
            }

            foreach (GameObject obj in highQltyObjects)
            {
                obj.SetActive(true);
            }

            cam.farClipPlane = 300f;
            QualitySettings.SetQualityLevel(2);
            Analytics.CustomEvent("Level Loaded with High Graphics");
        }

       


    }

    public void DisableAllEnvironment()
    {
        foreach (GameObject obj in allObjects)
        {
            obj.SetActive(false);
        }

    }

}
