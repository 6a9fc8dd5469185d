/*
 * Lets drags on this object count as grid swipes by passing its begin, drag and end events to the
 * RealmContainerScript on the object named RealmContainer. It finds that object by name in Start,
 * so drag events that arrive before Start has run have no container.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start {
    public class ScrollContainerScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        protected RealmContainerScript _realmContainerScript;

        private void Awake() {

        }

        // Use this for initialization
        private void Start() {
            _realmContainerScript = GameObject.Find ("RealmContainer").GetComponent<RealmContainerScript>();
        }

        public void OnBeginDrag(PointerEventData eventData) {
            _realmContainerScript.OnBeginDrag (eventData);
        }

        public void OnDrag(PointerEventData eventData) {
            _realmContainerScript.OnDrag (eventData);
        }

        public void OnEndDrag(PointerEventData eventData) {
            _realmContainerScript.OnEndDrag (eventData);
        }
    }
}
