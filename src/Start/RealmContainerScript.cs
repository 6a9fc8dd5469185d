/*
 * Drives the grid of 40 level squares: it binds each child square to a level of the current grid,
 * turns a finished drag into a swipe request for the Controller, and animates the swipe. Awake
 * subscribes to the create-buttons and swipe events. Start fetches the model and controller
 * singletons, and both events need Start to have run first. A swipe slides the squares off one
 * side with parallax on three backgrounds, jumps them to the other side, rebinds them to the
 * model's current levels and slides them back in.
 */
using DG.Tweening;
using Global;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start {
    public class RealmContainerScript : MonoBehaviour {
        private Global.Model _globalModel;
        private Controller _controller;
        private GridSquareSprite[] _gridButtons;
        private float _maxScroll = 19;
        private float _baseOffset = 6;
        private float _baseDuration = 0.133f;
        private bool _isDragging;

        private Renderer _background1Renderer;
        private Renderer _background2Renderer;
        private Renderer _background3Renderer;

        private Vector2 _newOffset;

        private void Awake() {
            _background1Renderer = GameObject.Find ("NewBackground1").GetComponent<Renderer>();
            _background2Renderer = GameObject.Find ("NewBackground2").GetComponent<Renderer>();
            _background3Renderer = GameObject.Find ("NewBackground3").GetComponent<Renderer>();

            EventManager.getInstance ().startListening (StartEvent.CREATE_REALM_BUTTONS, createRealmButtons);
            EventManager.getInstance ().startListening (StartEvent.SWIPE_BUTTONS, swipeButtons);
        }

        // Use this for initialization
        private void Start() {
            _globalModel = Global.Model.getInstance();
            _controller = Controller.getInstance();
        }

        private void createRealmButtons(object data) {
            // Needs at least 40 levels in currentGrid and children named GridSquare1 to
            // GridSquare40; square i+1 shows levels[i]. When swipeOffComplete calls this again, it
            // rebinds the same objects to whatever grid the model holds at that moment.
            _gridButtons = new GridSquareSprite[40];
            for (int i = 0; i < 40; i++) {
                Level l = _globalModel.currentGrid.levels[i];
                GameObject g = transform.Find("GridSquare" + (i+1)).gameObject;
                g.GetComponent<GridSquareSprite> ().setProps(this, l, i+1);
                _gridButtons[i] = g.GetComponent<GridSquareSprite>();

            }
        }

        private void swipeButtons(object data) {
            // data must be a boxed bool; true moves the squares left.
            bool isLeft = (bool)data;
            swipeOff(isLeft);
        }

        private void swipeOff(bool isLeft) {
            float offset = isLeft ? -_baseOffset : _baseOffset;

            foreach (GridSquareSprite g in _gridButtons) {
                g.gameObject.transform.DOMoveX(g.gameObject.transform.position.x + offset, _baseDuration);
            }

            // The backgrounds move 1/120, 1/60 and 1/30 of the square offset over twice the time:
            // for a left swipe that is -0.05, -0.1 and -0.2. They are not moved back, so each
            // swipe leaves them shifted.
            _background1Renderer.gameObject.transform.DOMoveX(_background1Renderer.gameObject.transform.position.x + offset/120f, _baseDuration * 2);
            _background2Renderer.gameObject.transform.DOMoveX(_background2Renderer.gameObject.transform.position.x + offset/60f, _baseDuration * 2);
            _background3Renderer.gameObject.transform.DOMoveX(_background3Renderer.gameObject.transform.position.x + offset/30f, _baseDuration * 2);

            // Fires 0.01 s after the 0.133 s square tween so the squares have finished sliding
            // first; the true argument makes the delay ignore Time.timeScale.
            DOVirtual.DelayedCall (_baseDuration + 0.01f, () => {
                swipeOffComplete (isLeft);
            }, true);
        }

        private void swipeOffComplete(bool isLeft) {
            // Jumps the squares twice the offset to the opposite side so that swipeOn returns them
            // to their start: for a left swipe, x goes x0, x0-6, x0+6, then back to x0.
            float newPos = isLeft ? _baseOffset * 2 : -_baseOffset * 2;

            foreach (GridSquareSprite g in _gridButtons) {
                g.gameObject.transform.position = new Vector2(g.gameObject.transform.position.x + newPos, g.gameObject.transform.position.y);
            }

            createRealmButtons (null);
            swipeOn (!isLeft);
        }

        private void swipeOn(bool isLeft) {
            float offset = isLeft ? _baseOffset : -_baseOffset;

            foreach (GridSquareSprite g in _gridButtons) {
                g.gameObject.transform.DOMoveX(g.gameObject.transform.position.x + offset, _baseDuration);
            }
        }

        public void realmClicked(int levelNum) {
            if (!_isDragging) {
                _controller.levelClicked(levelNum);
            }
        }

        public void OnBeginDrag(PointerEventData eventData) {
            _isDragging = true;
        }

        public void OnDrag(PointerEventData eventData) {
            if (_isDragging) {
            }
        }

        public void OnEndDrag(PointerEventData eventData) {
            if (_isDragging) {
                _isDragging = false;

                // Compares the screen x of press and release; equal x counts as a rightward swipe
                // (false).
                if (eventData.pressPosition.x > eventData.position.x) {
                    _controller.swipeMade(true);
                } else {
                    _controller.swipeMade(false);
                }
            }
        }
    }
}
