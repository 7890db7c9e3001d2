/*
 * Runs the main menu. On Start it fades in, shows the saved highscore, restores the time scale and
 * the mute icons, and focuses the Play button. Menu buttons pass dialog, selection and link
 * handling to DialogManager and audio toggles to GlobalManager, and the icon sprites are then
 * swapped to match the mute flags. StartGame freezes time before GlobalManager changes scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MideLix.LD43.Managers;

namespace MideLix.LD43.UI{
    public class MainMenu : MonoBehaviour {

        [Header("Button References")]
        [SerializeField]
        private GameObject exitButton;
        [SerializeField]
        private TextMeshProUGUI highscore;
        [SerializeField]
        private GameObject playGame;
        [SerializeField]
        private AudioClip moneyClip, videogames, playTheVideogame;

        [Header("Music Buttons")]
        public Image musicButton;

        public Sprite[] musicSprites;
        public Image soundButton;
        public Sprite[] soundSprites;

        private AudioSource audioSource;
        private bool isPlayingVideogames;
        private void Start() {
            GlobalManager.Instance.ProcessFade(true, Trigger.MAIN_MENU);
            // The highscore is read from PlayerPrefs under "Highscore", falling back to 0 if it
            // was never saved; ResetHighscore writes 0 to the same key.
            highscore.text = "High - $" + PlayerPrefs.GetInt("Highscore", 0);
            audioSource = GetComponent<AudioSource>();

            // Time.timeScale is global and survives scene loads, and StartGame sets it to 0, so
            // the menu resets it to 1 each time it loads.
            Time.timeScale = 1;

            if(GlobalManager.Instance.isMusicMute){
                // Sprite index 1 is the muted icon and index 0 the unmuted one, matching what
                // ToggleMusic and ToggleSFX set.
                musicButton.sprite = musicSprites[1];
            }

            if(GlobalManager.Instance.isSoundMute){
                soundButton.sprite = soundSprites[1];
            }
            DialogManager.SetSelected(playGame);

        }

        public void StartGame(){
            Time.timeScale = 0;
            GlobalManager.Instance.PlayClickSound();
            GlobalManager.Instance.ChangeScene(Trigger.MAIN_GAME, 10);
        }

        public void OpenDialog(GameObject dialog){
            DialogManager.OpenDialog(dialog);
        }

        public void StoreButton(GameObject button){
            DialogManager.StoreButton(button);
        }

        public void SetSelected(GameObject selected){
            DialogManager.SetSelected(selected);
        }

        /// <summary>
        /// The select argument is ignored, so every call plays the hover sound.
        /// </summary>
        public void HoverSound(bool select){
        GlobalManager.Instance.PlayHoverSound();
        }

        public void CloseDialog(GameObject dialog){
            DialogManager.CloseDialog(dialog);
        }

        public void ResetHighscore(){
            audioSource.PlayOneShot(moneyClip);
            highscore.text = "High - $0";
            PlayerPrefs.SetInt("Highscore", 0);
        }

        public void ToggleMusic(){
            GlobalManager.Instance.ToggleMusic();
            // The icon is chosen after the toggle, from GlobalManager's flag, so it matches the
            // actual mute state.
            if (GlobalManager.Instance.isMusicMute)
            {
                musicButton.sprite = musicSprites[1];
            }
            else
            {
                musicButton.sprite = musicSprites[0];
            }
        }

        public void ToggleSFX(){
            GlobalManager.Instance.ToggleSFX();
            if (GlobalManager.Instance.isSoundMute)
            {
                soundButton.sprite = soundSprites[1];
            }
            else
            {
                soundButton.sprite = soundSprites[0];
            }
        }

        public void PlayVideogames(){
            // Presses made while the clip's 6-second window is open are ignored, so the clip never
            // overlaps itself.
            if(isPlayingVideogames){
                return;
            }
            StartCoroutine(PlayVideogamesWait());
        }

        public IEnumerator PlayVideogamesWait(){
            isPlayingVideogames = true;
            audioSource.PlayOneShot(videogames);
            // WaitForSeconds runs on scaled time, which Start keeps at 1 while the menu is open.
            yield return new WaitForSeconds(6f);
            isPlayingVideogames = false;        
        }

        public void PlayZak(){
            // Random.Range(0, 10) returns 0 to 9, so the clip plays on about one call in ten.
            if(Random.Range(0, 10) == 0){
                audioSource.PlayOneShot(playTheVideogame);
            }
        }

        public void OpenURL(string website){
            DialogManager.OpenWebpage(website);
        }

        public void ExitGame(){
            GlobalManager.Instance.PlayClickSound();
            // Application.Quit has no effect inside the Unity editor.
            Application.Quit();
        }
    }
}
