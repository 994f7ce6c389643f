/*
 * Places the Vectrosity line canvas on the main camera without capturing input, and adds up the
 * score while a level is played.
 */
using Vectrosity;
using UnityEngine;

namespace Hexagon
{
    public class HexagonLevelEditor : BaseManager<HexagonLevelEditor>
    {
        int points;

        void Start()
        {
            if (Application.isPlaying)
            {
                VectorLine.SetCanvasCamera(Camera.main);
                VectorLine.canvas.sortingOrder = 5;
                // Turning raycast blocking off lets touches pass through the line canvas to the
                // objects beneath it.
                VectorLine.canvas.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;
                VectorLine.canvas.gameObject.GetComponent<CanvasGroup>().interactable = false;

                eventManager.OnLevel_Start_Playing += EventManager_OnLevel_Start_Playing;
            }
        }

        void EventManager_OnLevel_Start_Playing()
        {
            // Removing the handler before adding it keeps a single subscription across repeated
            // level starts, so each score is counted only once.
            eventManager.OnScore_Added -= EventManager_OnScore_Added;
            eventManager.OnScore_Added += EventManager_OnScore_Added;
        }

        void EventManager_OnScore_Added(int score)
        {
            points += score;
        }

        void Update()
        {

             
        }

        void OnGUI()
        {
        }

    }
}
