/*
 * Runs a scripted solitaire tutorial as a linear step machine kept in _step. The privacy alert's
 * result opens the first fox alert, and its OK moves _step from 0 to 1. After that, each card or
 * stock click handler acts only when _step equals its own number: it stops all pulsing, raises
 * _step and starts a fly-to-pile animation. When a card lands, updateText shows the next
 * instruction and pulses the next card to tap. After the last card (step 12) a closing fox alert
 * appears, and its OK (step 13) restores the global canvases and loads the start scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Global;
using DG.Tweening;
using Main;
using UnityEngine.UI;

namespace Tutorial
{
    public class Controller : MonoBehaviour, ISceneController
    {
        ///////////////////////////////////////////////////////////
        //                  MEMBER VARIABLES                     //
        ///////////////////////////////////////////////////////////

        private static Controller _instance = null;
        
        private Global.Model _globalModel;
        private Global.Controller _globalController;

        /// <summary>
        /// Tableau cards removed one per step; each is destroyed when its flight ends, so later
        /// code tests them through Unity's overloaded bool before use.
        /// </summary>
        private GameObject _card01;
        private GameObject _card02;
        private GameObject _card03;
        private GameObject _card04;
        private GameObject _card05;
        private GameObject _card06;
        private GameObject _card07;
        private GameObject _card08;
        private GameObject _card09;
        private GameObject _card10;
        /// <summary>
        /// Face-up pile target: every moved card flies to its position and hands its sprite to this
        /// image.
        /// </summary>
        private GameObject _activeCard;
        private GameObject _stockPile;

        private GameObject _globalCanvas;
        private GameObject _globalTopCanvas;

        /// <summary>
        /// Tutorial progress: 0 until the first fox alert's OK, 1 to 11 for the card or stock each
        /// handler waits for, 12 once the last card is played, 13 once the closing alert is
        /// dismissed.
        /// </summary>
        private int _step = 0;
        /// <summary>
        /// Sibling index handed to each moving object and then incremented (20, 21, ...), so a
        /// flying card sits later in its parent's order and uGUI draws it over the cards before it.
        /// </summary>
        private int _depthIndex = 20;
        /// <summary>
        /// Run length passed to playSoundNote; reset by the stock draw and before the step-9 card,
        /// so the notes restart at 0 after each.
        /// </summary>
        private int _comboCounter = 0;

        private UnityEngine.UI.Text _objectiveText;

        ///////////////////////////////////////////////////////////
        //                  MEMBER FUNCTIONS                     //
        ///////////////////////////////////////////////////////////

        // Awake
        private void Awake()
        {
            Debug.Log("Tutorial.Controller Awake");

            // Set in Awake so Init can fetch this controller in its Start, which Unity runs only
            // after the scene's Awake calls.
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // startUp relies on _globalController being set here, and registering makes this
            // controller the receiver of the ISceneController callbacks.
            _globalModel = Global.Model.getInstance();
            _globalController = Global.Controller.getInstance();
            _globalController.registerSceneController(this);
        }

        // GetInstance
        public static Controller getInstance()
        {
            return _instance;
        }

        // StartUp
        public void startUp()
        {
            // Each named object must exist and be active, since GameObject.Find skips inactive
            // objects and a null result throws on .gameObject.
            _card01 = GameObject.Find("Card01").gameObject;
            _card02 = GameObject.Find("Card02").gameObject;
            _card03 = GameObject.Find("Card03").gameObject;
            _card04 = GameObject.Find("Card04").gameObject;
            _card05 = GameObject.Find("Card05").gameObject;
            _card06 = GameObject.Find("Card06").gameObject;
            _card07 = GameObject.Find("Card07").gameObject;
            _card08 = GameObject.Find("Card08").gameObject;
            _card09 = GameObject.Find("Card09").gameObject;
            _card10 = GameObject.Find("Card10").gameObject;
            _activeCard = GameObject.Find("ActiveCard").gameObject;
            _stockPile = GameObject.Find("StockPile01").gameObject;
            _objectiveText = GameObject.Find("ObjectiveText").GetComponent<UnityEngine.UI.Text>();

            _globalCanvas = GameObject.Find("GlobalCanvas").gameObject;
            _globalTopCanvas = GameObject.Find("GlobalTopCanvas").gameObject;

            // Hidden only after being found, because Find cannot locate inactive objects;
            // restartClicked and the step-13 exit both turn them back on before loading a scene.
            _globalCanvas.SetActive(false);
            _globalTopCanvas.SetActive(false);

            _globalController.playSoundEffect(SoundScript.SoundEffect.levelStart);

            _globalController.showGenericAlert("Hi There!\n\nTo continue playing this game, please accept out Privacy Policy, below.\n\n\nSolitaire Realms Privacy Policy\n\n1.We do not store any personal information or data.", privacyPolicyResult);
        }

        // ISceneController - globalAlertAdded
        public void globalAlertAdded()
        {
        }

        // ISceneController - globalAlertRemoved
        public void globalAlertRemoved()
        {
        }

        // privacyPolicyResult
        private void privacyPolicyResult(AlertGeneric.CallbackType callbackType)
        {
            // The button type is not checked: any result of the privacy alert opens fox alert 0,
            // whose OK reaches foxOKClick with _step still 0.
            _globalController.showFoxTutorialSceneAlert(0, foxOKClick);
        }
        
        // foxOKClick
        public void foxOKClick(AlertFox.CallbackType callbackType)
        {
            // Shared callback of both fox alerts: after alert 0 it moves 0 to 1, so updateText(1)
            // asks for card01 and pulses it; after alert 1 it moves 12 to 13, where updateText
            // clears the text.
            _step++;
            updateText(_step);

            if (_step==13)
            {
                _globalCanvas.SetActive(true);
                _globalTopCanvas.SetActive(true);
                SceneManager.LoadScene("start");
            }
        }

        // restartClicked
        public void restartClicked()
        {
            _globalCanvas.SetActive(true);
            _globalTopCanvas.SetActive(true);

            SceneManager.LoadScene("tutorial");
        }

        // card01Click
        public void card01Click()
        {
            // Pattern shared by all click handlers: a tap counts only at its own step, so early or
            // repeated taps do nothing; _step is raised before animating, so the value passed (2
            // here) is the step whose instruction shows on landing.
            if (_step==1)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card01, _step);

                // Incremented after animateToActive has already played the note, so card01, card02
                // and card03 play notes 0, 1 and 2.
                _comboCounter++;
            }
        }

        // card02Click
        public void card02Click()
        {
            if (_step==2)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card02, _step);

                _comboCounter++;
            }
        }

        // card03Click
        public void card03Click()
        {
            if (_step==3)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card03, _step);

                _comboCounter++;
            }
        }

        // stockClick
        public void stockClick()
        {
            if (_step==4)
            {
                stopAllPulsing();
                _step++;
                animateStock();
            }
        }

        // card04Click
        public void card04Click()
        {
            if (_step==5)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card04, _step);

                _comboCounter++;
            }
        }

        // card05Click
        public void card05Click()
        {
            if (_step==6)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card05, _step);

                _comboCounter++;
            }
        }

        // card06Click
        public void card06Click()
        {
            if (_step == 7)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card06, _step);

                _comboCounter++;
            }
        }

        // card07Click
        public void card07Click()
        {
            if (_step==8)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card07, _step);

                _comboCounter++;
            }
        }

        // card08Click
        public void card08Click()
        {
            if (_step == 9)
            {
                stopAllPulsing();
                _step++;
                // Zeroed before animating so this card plays note 0 and the downward run continues
                // at 1 with card09.
                _comboCounter=0;
                animateToActive(_card08, _step);

                _comboCounter++;
            }
        }

        // card09Click
        public void card09Click()
        {
            if (_step == 10)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card09, _step);

                _comboCounter++;
            }
        }

        // card10Click
        public void card10Click()
        {
            if (_step==11)
            {
                stopAllPulsing();
                _step++;
                animateToActive(_card10, _step);

                _comboCounter++;
            }
        }

        // animateToActive
        private void animateToActive(GameObject animCard, int currentStep)
        {
            animCard.transform.SetSiblingIndex(_depthIndex++);

            float animTime = DisplayUtil.getTimeReqdRelativeToScreen(animCard.transform.position, _activeCard.transform.position, 6);

            // Turns the helper's value t into 0.3 + 0.5t seconds: t = 0.4 gives a 0.5 s move and
            // 0.245 s per scale leg, so both yoyo legs end just before the card lands.
            animTime = 0.3f + (animTime * 0.5f);

            // Enlarged at once by 1.7, then swelled to 2.21 and back to 1.7 by the two-loop yoyo;
            // the card is destroyed at the enlarged size.
            animCard.transform.localScale *= 1.7f;
            animCard.transform.DOScale(animCard.transform.localScale * 1.3f, animTime * 0.49f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuart);

            // The next instruction and pulse are set in this callback, so they appear only once
            // the card reaches the pile.
            animCard.transform.DOMove(_activeCard.transform.position, animTime).OnComplete(() =>
            {
                _activeCard.GetComponent<UnityEngine.UI.Image>().sprite = animCard.GetComponent<UnityEngine.UI.Image>().sprite;

                updateText(currentStep);

                Destroy(animCard);

                // Final card: the closing fox alert (1) appears half a second later, and the
                // analytics event and the model's tutorial-shown flag are set on landing.
                if (currentStep==12)
                {
                    DOVirtual.DelayedCall(0.5f, () =>
                    {
                         _globalController.showFoxTutorialSceneAlert(1, foxOKClick);
                    });

                    // report an analytics event
                    _globalController.sendCustomEvent("Tutorial Complete", null);

                    // save tutorial shown in model
                    _globalModel.setTutorialShown();
                }
            }).SetEase(Ease.OutQuart);

            // Runs at tap time and reads the already-raised _step, so newly exposed cards turn
            // face-up while the played card is still moving.
            unCoverExposed();

            if (currentStep == 12)
            {
                _globalController.playSoundEffect(SoundScript.SoundEffect.levelComplete);
            }
            else
            {
                // The combo count before the handler's increment picks the note: after the stock
                // draw, card04 to card07 play 0, 1, 2 and 3.
                _globalController.playSoundNote(_comboCounter);
            }
        }

        // animateStock
        private void animateStock()
        {
            _stockPile.transform.SetSiblingIndex(_depthIndex++);

            float animTime = 0.5f;

            _stockPile.transform.DOMove(_activeCard.transform.position, animTime).OnComplete(() =>
            {
                // The pile takes the drawn face from Resources, and updateText reads the field
                // _step, which is 5 by now.
                _activeCard.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_qc", typeof(Sprite)) as Sprite;

                updateText(_step);

                Destroy(_stockPile);
            }).SetEase(Ease.OutBack);

            // Turns the stock 180 degrees around Y slightly faster than the move, so the flip ends
            // before OnComplete swaps the pile.
            _stockPile.transform.DOLocalRotate(new Vector3(0, 180, 0), animTime - 0.01f).OnUpdate(() =>
            {
                // rotation.y is the quaternion component sin(angle/2), so 0.7 is reached near 89
                // degrees, when the card is edge-on and the face swap goes unseen.
                if (_stockPile.transform.rotation.y >= 0.7f)
                {
                    _stockPile.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_qc", typeof(Sprite)) as Sprite;
                    // Past 90 degrees the image shows mirrored, so setting the X scale to -1 makes
                    // the new face read the right way round.
                    _stockPile.transform.DOScaleX(-1, 0);
                }
            });

            _globalController.playSoundEffect(SoundScript.SoundEffect.cardSwoosh);

            // Drawing from the stock breaks the run, so card04 starts the notes again at 0.
            _comboCounter = 0;
        }

        // unCoverExposed
        private void unCoverExposed()
        {
            // Keyed on the already-raised _step: card02 (3) reveals card05, card04 (6) reveals
            // card06 and card07, card06 (8) card08, card07 (9) card09, card09 (11) card10.
            switch (_step)
            {
                case 3:
                    _card05.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_ac", typeof(Sprite)) as Sprite;
                    break;
                case 6:
                    _card06.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_2d", typeof(Sprite)) as Sprite;
                    _card07.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_3h", typeof(Sprite)) as Sprite;
                    break;
                case 8:
                    _card08.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_2c", typeof(Sprite)) as Sprite;
                    break;
                case 9:
                    _card09.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_ac", typeof(Sprite)) as Sprite;
                    break;
                case 11:
                    _card10.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("tutorial prefabs/tut_kd", typeof(Sprite)) as Sprite;
                    break;
            }
        }

        // pulseCard
        private void pulseCard(GameObject animCard)
        {
            // Endless yoyo between the card's scale and 1.2 times its X scale, 0.3 s each way,
            // until stopAllPulsing kills it.
            animCard.transform.DOScale(animCard.transform.localScale.x * 1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        } 

        // stopAllPulsing
        private void stopAllPulsing()
        {
            // Destroyed cards test false and are skipped; passing true completes each tween rather
            // than just stopping it.
            if (_card01) _card01.transform.DOKill(true);
            if (_card02) _card02.transform.DOKill(true);
            if (_card03) _card03.transform.DOKill(true);
            if (_card04) _card04.transform.DOKill(true);
            if (_card05) _card05.transform.DOKill(true);
            if (_card06) _card06.transform.DOKill(true);
            if (_card07) _card07.transform.DOKill(true);
            if (_card08) _card08.transform.DOKill(true);
            if (_card09) _card09.transform.DOKill(true);
            if (_card10) _card10.transform.DOKill(true);

            if (_stockPile) _stockPile.transform.DOKill(true);

            if (_card01) _card01.transform.localScale = Vector3.one;
            if (_card02) _card02.transform.localScale = Vector3.one;
            if (_card03) _card03.transform.localScale = Vector3.one;
            if (_card04) _card04.transform.localScale = Vector3.one;
            if (_card05) _card05.transform.localScale = Vector3.one;
            if (_card06) _card06.transform.localScale = Vector3.one;
            if (_card07) _card07.transform.localScale = Vector3.one;
            if (_card08) _card08.transform.localScale = Vector3.one;
            if (_card09) _card09.transform.localScale = Vector3.one;
            if (_card10) _card10.transform.localScale = Vector3.one;

            if (_stockPile) _stockPile.transform.localScale = Vector3.one;

        }

        // updateText
        private void updateText(int currentStep)
        {
            // Called with the step just reached, from foxOKClick or a landing callback; first
            // picks that step's instruction.
            switch (currentStep)
            {
                case 1:
                    _objectiveText.text = "We'll remove the cards one at a time.\n\nA 5 is showing on the face-up pile at the bottom of the screen. We can put a 6 on that.\n\nTap the 6!";
                    break;
                case 2:
                    _objectiveText.text = "Now the 6 is on the face-up pile, so we can take the 7.\n\nTap the 7!";
                    break;
                case 3:
                    _objectiveText.text = "And now tap the 8...";
                    break;
                case 4:
                    _objectiveText.text = "We can't put the King or the Ace on the 8, so we need a new face-up card.\n\nTap the stock pile (bottom-right) to get a new card.";
                    break;
                case 5:
                    _objectiveText.text = "Great, a Queen!\n\nTap the King to remove it.";
                    break;
                case 6:
                    _objectiveText.text = "Aces wrap-around. So we can take the Ace next, and then the 2.\n\nTap the Ace!";
                    break;
                case 7:
                    _objectiveText.text = "And now tap the 2...";
                    break;
                case 8:
                    _objectiveText.text = "That's it! Tap the 3...";
                    break;
                case 9:
                    _objectiveText.text = "We can count downwards as well as upwards.\n\nLet's do that now. Tap the 2.";
                    break;
                case 10:
                    _objectiveText.text = "And tap the Ace...";
                    break;
                case 11:
                    _objectiveText.text = "And tap the King to finish!";
                    break;
                // Steps 0, 12 and 13 have no instruction, so the text is cleared.
                default:
                    _objectiveText.text = string.Empty;
                    break;
            }

            // Then pulses whatever the handler for this step accepts; step 4 pulses the stock that
            // stockClick waits for.
            switch (currentStep)
            {
                case 1:
                    pulseCard(_card01);
                    break;
                case 2:
                    pulseCard(_card02);
                    break;
                case 3:
                    pulseCard(_card03);
                    break;
                case 4:
                    pulseCard(_stockPile);
                    break;
                case 5:
                    pulseCard(_card04);
                    break;
                case 6:
                    pulseCard(_card05);
                    break;
                case 7:
                    pulseCard(_card06);
                    break;
                case 8:
                    pulseCard(_card07);
                    break;
                case 9:
                    pulseCard(_card08);
                    break;
                case 10:
                    pulseCard(_card09);
                    break;
                case 11:
                    pulseCard(_card10);
                    break;

                default:
                    stopAllPulsing();
                    break;
            }
        }

        // genericAlertResult
        public void genericAlertResult(AlertGeneric.CallbackType callbackType)
        {
        }

        // settingsAlertResult
        public void settingsAlertResult(AlertSettings.CallbackType callbackType)
        {
        }

        // confirmSpellAlertResult
        public void confirmSpellAlertResult(AlertSpellConfirm.CallbackType callbackType, int slotNum)
        {
        }

        // purchaseSpecialOfferResult
        public void purchaseSpecialOfferResult(string id)
        {            
        }
    }
}
