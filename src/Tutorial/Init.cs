/*
 * Starts the tutorial scene: in Start it takes the controller singleton, set in that controller's
 * Awake, and calls startUp.
 */
using UnityEngine;
using Global;

namespace Tutorial
{
    public class Init : MonoBehaviour
    {
        private Controller _controller;

        // Awake 
        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            _controller = Controller.getInstance();
            _controller.startUp();
        }
    }
}
