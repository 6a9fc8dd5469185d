/*
 * Shows one level of a 40-square level grid as a sprite and passes its pointer input to the shared
 * RealmContainerScript. Awake fills a static cache of sixteen sprites, one empty and one filled
 * look for each of eight difficulty steps, so all squares share them. RealmContainerScript later
 * calls setProps with the level and its 1-based number. setProps picks the sprite from the level's
 * difficulty and finished flag, and keeps the container for input. Clicks, drag starts, drags and
 * drag ends then go straight to that container, which decides whether a click opens a level or a
 * drag counts as a swipe.
 */
using DG.Tweening;
using Global;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start {
    public class GridSquareSprite : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
        protected RealmContainerScript _realmContainerScript;
        /// <summary>
        /// _levelNum is the square's 1-based grid position, not an index into the model's levels
        /// array, because the container passes i+1.
        /// </summary>
        protected Level _level;
        protected int _levelNum;

        /// <summary>
        /// The sprites are static and shared by every square, so they load once and later squares
        /// reuse them. Each pair holds the unfinished and finished look for one difficulty step.
        /// </summary>
        private static Sprite DIFF_1_EMPTY_SPRITE;
        private static Sprite DIFF_1_FILL_SPRITE;
        private static Sprite DIFF_2_EMPTY_SPRITE;
        private static Sprite DIFF_2_FILL_SPRITE;
        private static Sprite DIFF_3_EMPTY_SPRITE;
        private static Sprite DIFF_3_FILL_SPRITE;
        private static Sprite DIFF_4_EMPTY_SPRITE;
        private static Sprite DIFF_4_FILL_SPRITE;
        private static Sprite DIFF_5_EMPTY_SPRITE;
        private static Sprite DIFF_5_FILL_SPRITE;
        private static Sprite DIFF_6_EMPTY_SPRITE;
        private static Sprite DIFF_6_FILL_SPRITE;
        private static Sprite DIFF_7_EMPTY_SPRITE;
        private static Sprite DIFF_7_FILL_SPRITE;
        private static Sprite DIFF_8_EMPTY_SPRITE;
        private static Sprite DIFF_8_FILL_SPRITE;

        /// <summary>
        /// Each field is loaded only while it is still null, so the first square to wake does the
        /// loading and later squares skip it. A failed load, or an asset that is not a Sprite,
        /// leaves the field null through the as cast, and the next Awake tries that path again.
        /// </summary>
        private void Awake() {
            if (DIFF_1_EMPTY_SPRITE == null) {
                DIFF_1_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff1empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_1_FILL_SPRITE == null) {
                DIFF_1_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff1fill", typeof(Sprite)) as Sprite;
            }

            if (DIFF_2_EMPTY_SPRITE == null) {
                DIFF_2_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff2empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_2_FILL_SPRITE == null) {
                DIFF_2_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff2fill", typeof(Sprite)) as Sprite;
            }

            if (DIFF_3_EMPTY_SPRITE == null) {
                DIFF_3_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff3empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_3_FILL_SPRITE == null) {
                DIFF_3_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff3fill", typeof(Sprite)) as Sprite;
            }

            if (DIFF_4_EMPTY_SPRITE == null) {
                DIFF_4_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff4empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_4_FILL_SPRITE == null) {
                DIFF_4_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff4fill", typeof(Sprite)) as Sprite;
            }

            if (DIFF_5_EMPTY_SPRITE == null) {
                DIFF_5_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff5empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_5_FILL_SPRITE == null) {
                DIFF_5_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff5fill", typeof(Sprite)) as Sprite;
            }

            if (DIFF_6_EMPTY_SPRITE == null) {
                DIFF_6_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff6empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_6_FILL_SPRITE == null) {
                DIFF_6_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff6fill", typeof(Sprite)) as Sprite;
            }

            if (DIFF_7_EMPTY_SPRITE == null) {
                DIFF_7_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff7empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_7_FILL_SPRITE == null) {
                DIFF_7_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff7fill", typeof(Sprite)) as Sprite;
            }

            if (DIFF_8_EMPTY_SPRITE == null) {
                DIFF_8_EMPTY_SPRITE = Resources.Load ("start prefabs/grid/diff8empty", typeof(Sprite)) as Sprite;
            }

            if (DIFF_8_FILL_SPRITE == null) {
                DIFF_8_FILL_SPRITE = Resources.Load ("start prefabs/grid/diff8fill", typeof(Sprite)) as Sprite;
            }
        }

        // Use this for initialization
        private void Start() {
        }

        /// <summary>
        /// Must run after Awake has filled the static sprites, otherwise the renderer is given
        /// null. It must also run before any pointer event reaches this square, because the
        /// handlers below use the stored container. diffRating 0 to 7 maps to the diff1 to diff8
        /// sprites, and isFinished picks fill over empty; for example, diffRating 2 on a finished
        /// level shows diff3fill. A rating outside 0 to 7 matches no case and leaves the renderer's
        /// current sprite. The SpriteRenderer must sit on this same GameObject.
        /// </summary>
        public void setProps(RealmContainerScript realmContainerScript, Level level, int levelNum) {
            _realmContainerScript = realmContainerScript;
            _level = level;
            _levelNum = levelNum;

            switch (level.diffRating) {
                case 0:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_1_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_1_EMPTY_SPRITE;
                    }
                    break;
                case 1:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_2_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_2_EMPTY_SPRITE;
                    }
                    break;
                case 2:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_3_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_3_EMPTY_SPRITE;
                    }
                    break;
                case 3:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_4_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_4_EMPTY_SPRITE;
                    }
                    break;
                case 4:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_5_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_5_EMPTY_SPRITE;
                    }
                    break;
                case 5:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_6_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_6_EMPTY_SPRITE;
                    }
                    break;
                case 6:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_7_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_7_EMPTY_SPRITE;
                    }
                    break;
                case 7:
                    if (_level.isFinished) {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_8_FILL_SPRITE;
                    } else {
                        GetComponent<SpriteRenderer> ().sprite = DIFF_8_EMPTY_SPRITE;
                    }
                    break;
            }
        }

        /// <summary>
        /// Passes the number given to setProps; the container drops the click while a drag is in
        /// progress.
        /// </summary>
        public void OnPointerClick(PointerEventData data) {
            _realmContainerScript.realmClicked(_levelNum);
        }

        /// <summary>
        /// Drag events are forwarded unchanged, so a swipe started on a square counts the same as
        /// one started on ScrollContainerScript's area.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData) {
            _realmContainerScript.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData) {
            _realmContainerScript.OnDrag(eventData);
        }

        /// <summary>
        /// The container compares the press and current positions in eventData to choose the swipe
        /// direction.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) {
            _realmContainerScript.OnEndDrag(eventData);
        }
    }
}
