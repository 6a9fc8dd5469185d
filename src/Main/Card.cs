/*
 * Holds one card's grid position, its rank and suit taken from a two-character string, and flags
 * for free, double and face-up override. The controller creates and updates cards; other code
 * reads them through the properties.
 */
using System;
using UnityEngine;

namespace Main {
    public class Card {
        protected int _xPos;
        protected int _yPos;
        protected int _zPos;
        protected bool _isFree;
        protected bool _isFaceUpOverride;
        protected string _suit;
        protected string _rank;
        protected bool _isDouble;
        /// <summary>
        /// Snapshot of x and y taken by storeOldPos; it is null until storeOldPos is first called,
        /// and z is not kept.
        /// </summary>
        protected int[] _beforeReShufflePos;
        
        /// <summary>
        /// The first character becomes the rank and the second the suit, so "AB" gives rank "A" and
        /// suit "B". A string shorter than two characters throws from Substring, and any further
        /// characters are ignored. New cards start not free.
        /// </summary>
        public Card(int x, int y, int z, string card) {
            _xPos = x;
            _yPos = y;
            _zPos = z;
            _suit = card.Substring(1, 1);
            _rank = card.Substring(0, 1);
            setFree(false);
        }

        public void setFree(bool isFree) {
            _isFree = isFree;
        }

        public void changeCard(string card) {
            _suit = card.Substring(1, 1);
            _rank = card.Substring(0, 1);
        }

        public void setIsDouble(bool isDouble) {
            _isDouble = isDouble;
        }

        public void storeOldPos() {
            _beforeReShufflePos = new int[] { _xPos, _yPos };
        }

        /// <summary>
        /// Moving a card clears its free flag, so free has to be set again for the new position.
        /// </summary>
        public void updatePos(int x, int y, int z) {
            _xPos = x;
            _yPos = y;
            _zPos = z;
            setFree(false);
        }

        public int xPos {
            get {
                return _xPos;
            }
        }

        public int yPos {
            get {
                return _yPos;
            }
        }

        public int zPos {
            get {
                return _zPos;
            }
        }

        public bool isFree {
            get {
                return _isFree;
            }
        }

        public bool isFaceUpOverride {
            get {
                return _isFaceUpOverride;
            }
            set
            {
                _isFaceUpOverride = value;
            }
        }

        public bool isDouble {
            get {
                return _isDouble;
            }
        }

        public int[] beforeReShufflePos
        {
            get
            {
                return _beforeReShufflePos;
            }
        }

        public String suit {
            get {
                return _suit;
            }
        }

        public String rank {
            get {
                return _rank;
            }
        }

        /// <summary>
        /// Rebuilds the rank-then-suit order the constructor parses, so passing cardStr to a new
        /// Card gives the same rank and suit.
        /// </summary>
        public String cardStr {
            get {
                return _rank + _suit;
            }
        }
    }
}
