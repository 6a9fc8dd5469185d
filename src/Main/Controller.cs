/*
 * Runs one level of the card scene. It deals the tableau from Main.Model's deck and handles taps
 * on tableau cards and the stock pile, undo, rewarded-video salvage and level completion, keeping
 * the Main.Model and Global.Model counters in step. Views are told to redraw or animate through
 * EventManager events rather than called directly. The active card has two forms:
 * activeCardActualStr, which the game rules read and which changes at once, and the shown
 * activeCard object, which activeCardUpdateThenTestReady brings in line later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Main {
    public class Controller : MonoBehaviour, Global.ISceneController {
        /// <summary>
        /// Set in Awake, so getInstance returns null until this component has woken, and the last
        /// instance to wake replaces earlier ones.
        /// </summary>
        static private Controller _instance = null;
        private Global.Model _globalModel;
        private Global.Controller _globalController;
        private Model _model;
        /// <summary>
        /// While true, testReady leaves the interface locked.
        /// </summary>
        private bool _specialAnimsInProgress;
        private bool _isInitialSequence;

        public Controller() {

        }

        void Awake() {
            _instance = this;
        }

        /// <summary>
        /// The models and global controller are fetched here, so any call that uses them, startUp
        /// included, has to come after Start.
        /// </summary>
        void Start() {
            _model = Model.getInstance();
            _globalModel = Global.Model.getInstance();
            _globalController = Global.Controller.getInstance();
            _globalController.registerSceneController(this);
        }

        static public Controller getInstance() {
            return _instance;
        }

        /// <summary>
        /// Order matters. The deck and stock count are set before the board array is made,
        /// RESET_BOARD clears the views before ADD_CARD_AT arrives for each tableau card, and the
        /// interface stays locked until tableauStartAnimsComplete leads to testReady.
        /// </summary>
        public void startUp() {
            _globalModel.startLevelTimer();

            _model.deck = CardUtil.getDeck(Model.DEFAULT_CARDS);
            Global.Level theLevel = _globalModel.currentGrid.getCurrentLevel();
            _model.maxStockCount = _globalModel.stockCardsRemaining;

            // maxStockCount is kept at least 1 even when the stock is empty; the stock pile is
            // hidden separately below.
            if (_model.maxStockCount == 0)
            {
                _model.maxStockCount = 1;
            }

            if (_globalModel.stockCardsRemaining == 0)
            {
                EventManager.getInstance().triggerEvent(MainEvent.HIDE_STOCK_PILE);
            }

            // Cells are indexed [x, y]; a tableau position outside the board width or height makes
            // createTableauCardAt throw.
            _model.cards = new Card[theLevel.boardWidth, theLevel.boardHeight];

            EventManager.getInstance().triggerEvent(MainEvent.RESET_BOARD);

            Debug.Log("Board size: " + theLevel.boardWidth + " x " + theLevel.boardHeight);
            // The Vector3 components are cast to int, which truncates, so 2.9 would land in column
            // 2.
            foreach (Vector3 v in theLevel.tableau) {
                createTableauCardAt((int)v.x, (int)v.y, (int)v.z);
            }

            createActiveCard();
            updateCards();
            updateCards();
            resetComboCounter();
            setLock(true);
            updateText();
            updateButtons();
            EventManager.getInstance().triggerEvent(MainEvent.UPDATE_COMBO_FILL);

            EventManager.getInstance().triggerEvent(MainEvent.ANIMATE_TABLEAU_START, TableauUtil.getTableauAsCardList(_model.cards));
            
            _globalController.playSoundMusic();
        }

        public void tableauStartAnimsComplete() {
            initialSequence();
        }

        private void initialSequence() {
            testReady();
        }

        public void globalAlertAdded() {
            Time.timeScale = 0;
            EventManager.getInstance().triggerEvent(MainEvent.CLEAR_COIN_SENSITIVE_ALERTS);
        }

        public void globalAlertRemoved() {
            Time.timeScale = 1;
        }

        private Card createTableauCardAt(int x, int y, int z) {
            Card card = new Card(x, y, z, getNextCardStr());
            _model.cards[x, y] = card;

            EventManager.getInstance().triggerEvent(MainEvent.ADD_CARD_AT, card);

            return card;
        }

        /// <summary>
        /// Draws from the front of the deck. A null or empty deck is replaced with a fresh
        /// DEFAULT_CARDS deck, so a draw never runs out. doUndo inserts at the front so the next
        /// draw returns the undone card.
        /// </summary>
        private String getNextCardStr() {
            if (_model.deck == null || _model.deck.Count == 0) {
                _model.deck = CardUtil.getDeck(Model.DEFAULT_CARDS);
            }
            String cardStr = _model.deck[0];
            _model.deck.RemoveAt(0);
            return cardStr;
        }

        /// <summary>
        /// The active card sits at 0,0,0 and is free; its string is also stored as the rules value.
        /// </summary>
        private void createActiveCard() {
            string cardStr = getNextCardStr();
            _model.activeCard = new Card(0, 0, 0, cardStr);
            _model.activeCard.setFree(true);
            _model.activeCardActualStr = cardStr;

            EventManager.getInstance().triggerEvent(MainEvent.REDRAW_ACTIVE_CARD);
        }

        private void updateCards() {
            TableauUtil.updateTableauCards(_model.cards);
            EventManager.getInstance().triggerEvent(MainEvent.REDRAW_CARDS);
        }

        private void updateText() {
            EventManager.getInstance().triggerEvent(MainEvent.UPDATE_REMAINING);
            _globalController.updateText();
        }

        private void updateButtons() {
            EventManager.getInstance().triggerEvent(MainEvent.UPDATE_BUTTONS, new bool[] { isObjectiveAchieved() });
        }

        /// <summary>
        /// The flag is written before SET_LOCK_CARDS so listeners read the new value from the
        /// model.
        /// </summary>
        private void setLock(bool isLocked) {
            _model.lockInterface = isLocked;
            updateButtons();
            EventManager.getInstance().triggerEvent(MainEvent.SET_LOCK_CARDS);
        }

        /// <summary>
        /// Unlike levelCompleted, this sets the local stock usage to 20, adds nothing to the global
        /// stockCardsUsed, sends no analytics and leaves the best clearance unchanged.
        /// </summary>
        public void simulateLevelComplete() {
            setLock(true);
            _globalController.stopSoundAllMusic();
            _globalModel.updatePlayingTime();
            _model.stockCardsUsed = 20;

            _globalController.levelCompleted();

            EventManager.getInstance().triggerEvent(MainEvent.SHOW_LEVEL_COMPLETE_ALERT, new int[] { });

            _globalController.playSoundEffect(Global.SoundScript.SoundEffect.levelComplete);

            updateText();
        }

        private void levelCompleted() {
            setLock(true);
            _globalController.stopSoundAllMusic();
            _globalModel.updatePlayingTime();
            _globalModel.stockCardsUsed += _model.stockCardsUsed;

            // Read before the global levelCompleted call, so it reflects whether the level was
            // finished before this run; it gates both analytics events.
            bool isFirstTimeFinished = !_globalModel.currentGrid.getCurrentLevel().isFinished;
            if (isFirstTimeFinished) {
                _globalController.sendCustomEvent("Level Completed", new Dictionary<string, object> { { "difficulty", _globalModel.currentGrid.getCurrentLevel().diffRating } });
            }

            _globalController.levelCompleted();

            if (isFirstTimeFinished && _globalModel.currentGrid.isComplete() ) {
                _globalController.sendCustomEvent("Grid Completed", null);
            }

            // Tableau size divided by stock cards used, rounded to two decimals: 28 cards over 12
            // draws gives 2.33. If no stock card was used, the float division yields Infinity,
            // which the float rounding keeps, so it beats any stored best.
            float clearance = _globalModel.currentGrid.getCurrentLevel().tableauLength / (float)_model.stockCardsUsed;
            clearance = Mathf.Round(clearance * 100f) / 100f;
            if (clearance > _globalModel.bestEverClearance) {
                _globalModel.bestEverClearanceUpdate(clearance);
            }

            EventManager.getInstance().triggerEvent(MainEvent.SHOW_LEVEL_COMPLETE_ALERT, new int[]{});

            _globalController.playSoundEffect(Global.SoundScript.SoundEffect.levelComplete);

            updateText();
        }

        private void loadMainScreen () {
            Time.timeScale = 1;
            SceneManager.LoadScene("main");
        }

        private void loadStartScreen () {
            Time.timeScale = 1;
            SceneManager.LoadScene("start");
        }

        private void resetComboCounter() {
            _model.comboCounter = 0;
            _model.streakCounter = 0;
            EventManager.getInstance().triggerEvent(MainEvent.UPDATE_COMBO_FILL);
        }

        /// <summary>
        /// The note index is read before the increment, so successive plays sound notes 0 to 4.
        /// comboCounter wraps on every fifth play, while streakCounter keeps counting until
        /// resetComboCounter, which a stock draw calls. Example: the tenth play in a row gives a
        /// second bonus with the message 10-In-A-Row! Extra Stock Card Added!
        /// </summary>
        private void incrementComboCounter() {
            _globalController.playSoundNote(_model.comboCounter);
            _model.comboCounter++;
            _model.streakCounter++;

            if (_model.streakCounter > _model.bestStreak) {
                _model.bestStreak = _model.streakCounter;

                if (_model.bestStreak > _globalModel.bestEverStreak) {
                    _globalModel.bestEverStreakUpdate(_model.bestStreak);
                }
            }

            if (_model.comboCounter == 5) {
                string msg = _model.streakCounter + "-In-A-Row!";
                msg += " Extra Stock Card Added!";
                EventManager.getInstance().triggerEvent(MainEvent.SHAKE_CAMERA, _model.streakCounter);

                _globalModel.stockCardsRemaining++;
                if (_globalModel.stockCardsRemaining > _model.maxStockCount) {
                    _model.maxStockCount = _globalModel.stockCardsRemaining;
                }

                // msg is built before the delay and captured, so the notice shows the streak at
                // the moment of the bonus.
                DG.Tweening.DOVirtual.DelayedCall(0.66f, () => {
                    EventManager.getInstance().triggerEvent(MainEvent.FLASH_REMAINING);
                    _globalController.showNotification(msg);
                });

                _model.comboCounter = 0;
            }
        }

        /// <summary>
        /// Clearing undoCardStr means a stock draw can no longer be undone once a tableau card has
        /// been played.
        /// </summary>
        private void cardRemoved(Card card) {
            _model.undoCardStr = null;
            _model.cards[card.xPos, card.yPos] = null;
            updateCards();
        }

        /// <summary>
        /// Ends the level only when triggerEnd is true. updateButtons calls this without it, so
        /// only a removing play in onCardDown schedules levelCompleted, 0.75 s later or 0.25 s with
        /// skipDelay.
        /// </summary>
        private bool isObjectiveAchieved(bool triggerEnd = false, bool skipDelay = false) {
            bool isAchieved = false;
            if (TableauUtil.getTableauCardsRemaining(_model.cards) == 0) {
                isAchieved = true;

                if (triggerEnd) {
                    DG.Tweening.DOVirtual.DelayedCall(skipDelay ? 0.25f : 0.75f, () => {
                        levelCompleted();
                    });
                }
            }
            return isAchieved;
        }

        /// <summary>
        /// Redraws only when the shown card differs from the rules value; a given cardStr is shown
        /// in place of the rules value.
        /// </summary>
        public void activeCardUpdateThenTestReady(string cardStr = null) {
            if (_model.activeCard.cardStr != _model.activeCardActualStr) {
                _model.activeCard.changeCard(cardStr == null ? _model.activeCardActualStr : cardStr);
                EventManager.getInstance().triggerEvent(MainEvent.REDRAW_ACTIVE_CARD);
            }

            testReady();
        }

        public void testReady() {
            updateText();
            updateButtons();
            // The interface unlocks only when no special animation is running; otherwise it stays
            // locked.
            if (!_specialAnimsInProgress) allClear();
        }

        private void allClear() {
            _isInitialSequence = false;
            setLock(false);
        }

        public void onCardDown(Card card) {
            // Only a free card that is a legal move onto the active card can be played.
            if (card.isFree && TableauUtil.isLegal(card.suit, card.rank, _model.activeCardActualStr.Substring(1, 1), _model.activeCardActualStr.Substring(0, 1))) {
                incrementComboCounter();
                // The rules value changes at once, before the animation; the shown active card
                // catches up in activeCardUpdateThenTestReady.
                _model.activeCardActualStr = card.rank + card.suit;

                EventManager.getInstance().triggerEvent(MainEvent.ANIMATE_TABLEAU_CARD_TO_ACTIVE, card);

                // A double card takes two plays. The first clears its double flag and leaves it on
                // the board; the second removes it and may end the level. Both clear undoCardStr.
                if (card.isDouble) {
                    _model.undoCardStr = null;
                    card.setIsDouble(false);
                    EventManager.getInstance().triggerEvent(MainEvent.REDRAW_CARD_AT, card);
                } else {
                    cardRemoved(card);
                    isObjectiveAchieved(true);
                    EventManager.getInstance().triggerEvent(MainEvent.REMOVE_CARD_AT, card);
                }
            }
        }

        /// <summary>
        /// Does nothing when no stock is left. Example: with 1 remaining, a tap uses it, the count
        /// drops to 0 and the pile is hidden. The previous rules card is saved as undoCardStr,
        /// which allows one undo.
        /// </summary>
        public void onStockDown() {
            if (_globalModel.stockCardsRemaining <= 0) {
                return;
            }

            resetComboCounter();
            _model.stockCardsUsed++;
            _globalModel.stockCardsRemaining--;

            if (_globalModel.stockCardsRemaining == 0)
            {
                EventManager.getInstance().triggerEvent(MainEvent.HIDE_STOCK_PILE);
            }

            _model.undoCardStr = _model.activeCardActualStr;
            _model.activeCardActualStr = getNextCardStr();

            _globalController.playSoundEffect(Global.SoundScript.SoundEffect.cardSwoosh);

            EventManager.getInstance().triggerEvent(MainEvent.ANIMATE_STOCK_CARD_TO_ACTIVE);
        }

        public void restartButtonClick() {
            Time.timeScale = 0;
            EventManager.getInstance().triggerEvent(MainEvent.SHOW_RESTART_ALERT);
        }

        public void restartAlertResult(Main.AlertRestart.CallbackType callbackType)
        {
            // Undoes the pause set in restartButtonClick for every outcome; clearMenu only
            // resumes.
            Time.timeScale = 1;
            switch (callbackType)
            {
                case Main.AlertRestart.CallbackType.restartLevel:
                    _globalController.quitOrRestart(true);
                    break;
                case Main.AlertRestart.CallbackType.quitGame:
                    _globalController.quitOrRestart(false);
                    break;
                case Main.AlertRestart.CallbackType.clearMenu:
                    break;
            }
        }

        public void settingsAlertResult(Global.AlertSettings.CallbackType callbackType)
        {

        }

        public void genericAlertResult(Global.AlertGeneric.CallbackType callbackType)
        {

        }

        public void gameOverCallback(Global.AlertGeneric.CallbackType callbackType)
        {
            // Waits 0.21 s before switching to the start scene; loadStartScreen also resets the
            // time scale.
            DG.Tweening.DOVirtual.DelayedCall(0.21f, loadStartScreen);
        }

        public void levelOKButtonClick()
        {
            DG.Tweening.DOVirtual.DelayedCall(0.21f, loadStartScreen);
        }

        public void emergencyClick()
        {
            showSalvage();
        }

        public void showSalvage()
        {
            // Pauses the game. salvageAlertResult resumes it for every choice but watchVideo,
            // where salvageVideoResult resumes it once the ad ends.
            Time.timeScale = 0;
            EventManager.getInstance().triggerEvent(MainEvent.SHOW_SALVAGE_ALERT);
        }

        /// <summary>
        /// extraCards is ignored; a completed video always grants VIDEO_SALVAGE_CARDS (five).
        /// </summary>
        public void salvageAlertResult(Main.AlertSalvage.CallbackType callbackType, int extraCards)
        {
            switch (callbackType)
            {
                case Main.AlertSalvage.CallbackType.watchVideo:
                    UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
                    options.resultCallback = new System.Action<UnityEngine.Advertisements.ShowResult>(salvageVideoResult);
                    // Time stays paused while the ad plays; salvageVideoResult restores it.
                    UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
                    break;
                case Main.AlertSalvage.CallbackType.quitGame:
                    Time.timeScale = 1;
                    _globalController.quitOrRestart(false);
                    break;
                case Main.AlertSalvage.CallbackType.restart:
                    Time.timeScale = 1;
                    _globalController.quitOrRestart(true);
                    break;
                case Main.AlertSalvage.CallbackType.clear:
                    Time.timeScale = 1;
                    break;
            }
        }

        public void salvageVideoResult(UnityEngine.Advertisements.ShowResult result)
        {
            // Only a finished video grants cards and is counted; skipped or failed results only
            // log. Every outcome refreshes text and buttons and resumes time.
            if (result == UnityEngine.Advertisements.ShowResult.Finished)
            {
                Debug.Log("Video completed - Offer a reward to the player");
                _globalModel.incrementVideoCount();
                doSalvage(Global.Params.VIDEO_SALVAGE_CARDS, 0);
            }
            else if (result == UnityEngine.Advertisements.ShowResult.Skipped)
            {
                Debug.LogWarning("Video was skipped - Do NOT reward the player");
            }
            else if (result == UnityEngine.Advertisements.ShowResult.Failed)
            {
                Debug.LogError("Video failed to show");
            }

            updateText();
            updateButtons();
            Time.timeScale = 1;
        }

        private void doSalvage(int extraCards, int cost)
        {
            // cost is only reported in the analytics event; nothing is deducted here. Example:
            // extraCards 5 adds five stock cards, raises maxStockCount if it is exceeded, and
            // after 0.5 s shows 5 extra cards added.
            _globalController.sendCustomEvent("Salvage", new Dictionary<string, object> { { "cards", extraCards }, { "cost", cost } });
            _globalModel.stockCardsRemaining += extraCards;

            if (_globalModel.stockCardsRemaining > _model.maxStockCount)
            {
                _model.maxStockCount = _globalModel.stockCardsRemaining;
            }

            _globalController.playSoundEffect(Global.SoundScript.SoundEffect.salvage);
            EventManager.getInstance().triggerEvent(MainEvent.FLASH_REMAINING);

            DG.Tweening.DOVirtual.DelayedCall(0.5f, () =>
            {
                _globalController.showNotification(extraCards + " extra cards added.");
            });
        }

        public void undoClick() {
            // Passes cost 0, then brings the shown card in line with the restored rules value and
            // runs the unlock check again.
            doUndo(0);
            activeCardUpdateThenTestReady();
        }

        /// <summary>
        /// Pushes the current card back onto the front of the deck so the next draw returns it,
        /// restores the previous card and refunds one stock card, no longer counted as used. Undo
        /// has to be unavailable unless undoCardStr is set, or the active card becomes null.
        /// </summary>
        private void doUndo(int cost) {
            _globalController.sendCustomEvent("Undo", new Dictionary<string, object> { { "cost", cost } });
            _model.deck.Insert(0, _model.activeCardActualStr);
            _model.activeCardActualStr = _model.undoCardStr;
            _model.undoCardStr = null;
            _globalModel.stockCardsRemaining++;
            // Reverses the counters that onStockDown changed, so the undone draw neither spends
            // stock nor counts against clearance.
            _model.stockCardsUsed--;

            _globalController.playSoundEffect(Global.SoundScript.SoundEffect.undo);
            EventManager.getInstance().triggerEvent(MainEvent.FLASH_ACTIVE_CARD);
        }
    }
}
