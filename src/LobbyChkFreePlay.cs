/*
 * Shows the "FreePlay Button" child only in free-play mode and sets the "Image Button" child's y
 * to -33.9 in that mode or -78.9 otherwise, keeping its x and z.
 */
using lannelio;
using UnityEngine;

public class LobbyChkFreePlay : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        bool isFreePlayMode = GameConfig_IG.instance.IsFreePlayerMode();

        Transform freePlayAccountButton;
        Vector3 asPos;

        freePlayAccountButton = gameObject.transform.Find("FreePlay Button");
        if (freePlayAccountButton != null)
        {
            freePlayAccountButton.gameObject.SetActive(isFreePlayMode);
        }

        freePlayAccountButton = gameObject.transform.Find("Image Button");
        asPos = freePlayAccountButton.localPosition;
        asPos.y = isFreePlayMode ? -33.9f : -78.9f;
        freePlayAccountButton.localPosition = asPos;
    }
}
