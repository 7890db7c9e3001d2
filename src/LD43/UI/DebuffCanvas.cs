/*
 * Builds the sponsor selection screen with one button per entry in GameManager.sponsorsAvailable.
 * Each button gets a random checkmark sprite, hover and select text, and a place in a grid three
 * wide whose left-right moves wrap within each row. Unlocked sponsors toggle equipping on click,
 * and the hero frame follows the equipped count; locked sponsors are dimmed and play a denied
 * sound instead. Confirming, by the confirm button or the Rewired "Action-Flex" input, dismisses
 * the canvas and starts the game through GameManager.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MideLix.LD43.Data;
using MideLix.LD43.Managers;
using System.Linq;
using UnityEngine.EventSystems;

namespace MideLix.LD43.UI{
    public class DebuffCanvas : MonoBehaviour{

        [Header("Canvas Components")]
        [SerializeField]
        private GameObject sponsorButton, marker, firstSelected;

        [SerializeField]
        private TextMeshProUGUI explanation;
        [SerializeField]
        private Button confirmButton;

        [Header("Canvas Panes")]
        [SerializeField]
        private Transform debuffsGroup;

        [SerializeField]
        private Image heroBackground;
        [SerializeField]
        private Sprite[] heroFrames;

        [Header("Checkmarks")]
        [SerializeField]
        private Sprite[] checkmarks;

        [SerializeField]
        private Sprite lockedBorder;

        [Header("Audio")]
        [SerializeField]
        private AudioClip buttonClip, pageConfirm, deniedClip;
        private AudioSource audioSource;

        private void Awake(){
            audioSource = GetComponent<AudioSource>();
        }

        private void Start() {
            marker.transform.position = firstSelected.transform.position;

            List<Button> buttons = new List<Button>();
            foreach(Sponsorship s in GameManager.Instance.sponsorsAvailable){
                //new sponsorship button, add to pane, set name to Sponsorship name, add icon, add checkmark, add listener to apply sponsor, set explanation on highlightning.
                Button newSponsorButton = Instantiate(sponsorButton, debuffsGroup).GetComponent<Button>();
                newSponsorButton.GetComponentInChildren<TextMeshProUGUI>().text = s.name;

                Image sIcon = newSponsorButton.transform.Find("Company Icon").GetComponent<Image>();
                sIcon.sprite = s.icon;
                sIcon.SetNativeSize();

                // Integer Random.Range excludes its upper bound, so the index is always between 0
                // and checkmarks.Length-1.
                int randomCheck = UnityEngine.Random.Range(0, checkmarks.Length);

                Image checkmark = newSponsorButton.transform.Find("Checkmark").GetComponent<Image>();
                checkmark.sprite = checkmarks[randomCheck];
                checkmark.SetNativeSize();
                // Only unlocked sponsors get the toggle listener; locked ones keep their button
                // clickable but only play the denied clip.
                if(s.CheckIfUnlocked()){
                    // Each lambda captures the sponsor and the button from its own iteration, so
                    // every listener acts on its own pair.
                    newSponsorButton.onClick.AddListener(()=>{
                            ToggleDebuff(s, newSponsorButton);
                        });
                }
                else{
                    newSponsorButton.GetComponent<CanvasGroup>().alpha = 0.5f;
                    newSponsorButton.GetComponent<Image>().sprite = lockedBorder;
                    newSponsorButton.onClick.AddListener(()=>{
                            DeniedSound();
                        });

                }
                // Pointer hover and controller selection both show the sponsor text, and pointer
                // exit or deselection both restore the default prompt.
                EventTrigger trigger = newSponsorButton.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry() {eventID = EventTriggerType.PointerEnter};
                entry.callback.AddListener((data) => {HoverDebuff(s); });
                EventTrigger.Entry exit = new EventTrigger.Entry() {eventID = EventTriggerType.PointerExit};
                exit.callback.AddListener((data) => {DishoverDebuff(); });
                EventTrigger.Entry select = new EventTrigger.Entry() {eventID = EventTriggerType.Select};
                select.callback.AddListener((data)=>{HoverDebuff(s); });
                EventTrigger.Entry deselect = new EventTrigger.Entry() {eventID = EventTriggerType.Deselect};
                deselect.callback.AddListener((data)=>{DishoverDebuff(); });


                trigger.triggers.Add(entry);
                trigger.triggers.Add(exit);
                trigger.triggers.Add(select);
                trigger.triggers.Add(deselect);

                buttons.Add(newSponsorButton);
            }

            // Buttons form rows of three in creation order, and left and right wrap within a row.
            // For example, index 0 goes right to 1 and left to 2, while index 5 goes right to 3
            // and left to 4. A left-column button reads i+2, so the count must be a multiple of
            // three.
            for(int i = 0; i < buttons.Count; i++){
                Selectable currentButton =buttons[i].GetComponent<Selectable>();
                Navigation navs = currentButton.navigation;

                if((i+1)%3 == 1){  //Left most column
                    navs.selectOnRight = buttons[i+1].GetComponent<Selectable>(); 
                    navs.selectOnLeft = buttons[i+2].GetComponent<Selectable>();
                }
                else if((i+1)%3 == 2){  //Center column
                    navs.selectOnRight = buttons[i+1].GetComponent<Selectable>(); 
                    navs.selectOnLeft = buttons[i-1].GetComponent<Selectable>(); 
                }
                else if((i+1)%3 == 0){  //Right most column
                    navs.selectOnRight = buttons[i-2].GetComponent<Selectable>(); 
                    navs.selectOnLeft = buttons[i-1].GetComponent<Selectable>(); 
                }

                //Top row
                if(i-3 >= 0){
                    navs.selectOnUp = buttons[i-3].GetComponent<Selectable>();
                }
                else{
                    navs.selectOnUp = confirmButton.GetComponent<Selectable>();
                }

                //Lower row
                if(i+3 < buttons.Count){
                    navs.selectOnDown = buttons[i+3].GetComponent<Selectable>();
                }
                else{
                    navs.selectOnDown = confirmButton.GetComponent<Selectable>();
                }

                // Navigation is a struct, so the edited copy has to be assigned back for the
                // change to take effect.
                currentButton.navigation = navs;

                
            }

            Selectable currentConfirm = confirmButton.GetComponent<Selectable>();
            Navigation confirmNav = currentConfirm.navigation;
            // From confirm, up goes to the last button and down goes to index 2, the top-right
            // button, so at least three sponsors are needed.
            confirmNav.selectOnUp = buttons[buttons.Count-1].GetComponent<Selectable>();
            confirmNav.selectOnDown = buttons[2].GetComponent<Selectable>();

            currentConfirm.navigation = confirmNav;
            DialogManager.SetSelected(confirmButton.gameObject);
        }
        private void Update(){
            // Player 0's Action-Flex starts the game no matter which element is currently
            // selected.
            if(ReInput.players.GetPlayer(0).GetButtonDown("Action-Flex")){
                StartGame();
            }
        }

        public void HoverDebuff(Sponsorship s){
            // For example, unlockRounds 5 with 3 rounds played gives 2, which shows "Play 2 more
            // rounds…"; a result of 0 or less shows the sponsor's own explanation.
            int roundsNeeded = s.unlockRounds - GlobalManager.Instance.GetRoundsPlayed();

            if(roundsNeeded <= 0){
                explanation.text = s.explanation;
            }
            else{
                string roundWord = roundsNeeded == 1? "round" : "rounds";//Grammar fix
                explanation.text = "Play " + roundsNeeded + " more " + roundWord + " to attract this sponsor!";
            }
        }

        public void DishoverDebuff(){
            explanation.text = "THE MORE YOU PLAY THE \nMORE SPONSORS YOU WILL ATTRACT!";
        }

        public void ToggleDebuff(Sponsorship s, Button b){
            audioSource.PlayOneShot(buttonClip);
            GameObject checkmarkUI = b.transform.Find("Checkmark").gameObject;
            // The equipped state is read from GameManager rather than from the button, and the
            // checkmark is then set to match it.
            if(!GameManager.Instance.CheckSponsorship(s)){
                GameManager.Instance.EquipSponsorship(s);
                checkmarkUI.SetActive(true);
            }
            else{
                GameManager.Instance.RemoveSponsorship(s);
                checkmarkUI.SetActive(false);
            }
            // The hero frame follows the equipped count: 0 uses frame 0, 1–5 use frame 1, 6–9 use
            // frame 2, and 10 or more use frame 3. heroFrames therefore needs four entries.
            int sponsors = GameManager.Instance.GetSponsorsCount();

            if(sponsors == 0){
                heroBackground.sprite = heroFrames[0];
            }
            else if(sponsors >= 1 && sponsors < 6){
                heroBackground.sprite = heroFrames[1];
            }
            else if(sponsors >= 6 && sponsors < 10){
                heroBackground.sprite = heroFrames[2];
            }
            else if (sponsors >= 10){
                heroBackground.sprite = heroFrames[3];
            }        }

        public void DeniedSound(){
            audioSource.PlayOneShot(deniedClip);
        }

        public void StartGame(){
            // The animator trigger, the confirm clip and the game start all happen in the same
            // call.
            GetComponent<Animator>().SetTrigger("DismissDebufs");
            GameManager.Instance.PlayAudioClip(pageConfirm);
            GameManager.Instance.StartGame();
        }

        public void DeactivateObject(){
            gameObject.SetActive(false);
        }
    }
}
