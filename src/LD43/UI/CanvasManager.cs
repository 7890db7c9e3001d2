/*
 * Drives the in-game HUD: it formats the remaining time, reveals the highscore and the scoreboard,
 * and spawns affect images as children of this canvas.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MideLix.LD43.Managers;
using JetBrains.Annotations;

namespace MideLix.LD43.UI{
    public class CanvasManager : MonoBehaviour{

        [Header("Gameplay Elements")]
        [SerializeField]
        private TextMeshProUGUI timeLeft;
        [SerializeField]
        private RectTransform scoreboard;
        [SerializeField]
        private TextMeshProUGUI highscore;
        [SerializeField]
        private GameObject replayButton;

        public void UpdateTimeLeft(float secondsLeft){
            TimeSpan value = TimeSpan.FromSeconds(secondsLeft);
            // For example, 75.5 seconds shows as "01:15.500"; the minutes wrap after 59 because no
            // hours part is shown.
            timeLeft.text = value.ToString(@"mm\:ss\.fff");
        }

        public void ShowHighscore(int score){
            highscore.gameObject.SetActive(true);
            highscore.text = "High: $" + score;
        }

        public void ShowScoreboard(){
            scoreboard.gameObject.SetActive(true);
            DialogManager.SetSelected(replayButton);
        }
        [UsedImplicitly]
        private void Start(){
            // The scoreboard starts hidden and only appears once ShowScoreboard is called.
            scoreboard.gameObject.SetActive(false);
        }

        public void AddAffectImage(GameObject image){
            Instantiate(image, transform);
        }

        
    }
}
