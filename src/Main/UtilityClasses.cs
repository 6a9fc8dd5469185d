using System.Collections.Generic;
using UnityEngine;

namespace Main {
	public class BurstData { 
		public BurstType burstType;
		public Card card;
		public enum BurstType { normal, stars, hammers, bolts, foxes };
		public BurstData (BurstType b, Card c) {
			burstType = b;
			card = c;
		}
	}
	
	public class FlashData { 
		public int level;
		public Card card;
		public FlashData (int l, Card c) {
			level = l;
			card = c;
		}
	}
	
	public class ArrayUtil {
		/// <summary>
		/// Compares by reference, not Equals. Returns {x, y} of the first match scanning x then y,
		/// or null when absent.
		/// </summary>
		public static int[] indexOf2d(object[,] refs, object gmo){
			for (int x=0; x<=refs.GetUpperBound(0); x++){
				for (int y=0; y<=refs.GetUpperBound(1); y++){
					if (gmo == refs[x, y]) return new int[] {x, y};//the passed in object was found somewher within this 2D array
				}
			}
			return null; //if you get here, the passed in object was not found in this 2D array
		}
		
		/// <summary>
		/// Rows print top-down so the highest y appears first. Free cards show black and covered
		/// cards grey, using rich-text color tags.
		/// </summary>
		public static string printCards(Card[,] cardRefs) {
			string s = string.Empty;
			
			//print all cards starting at upperBound of y and working toward 0
			for (int Y=cardRefs.GetUpperBound(1); Y>=0; Y--){
				s += "  " + Y + " ";
				for (int x=0; x<=cardRefs.GetUpperBound(0); x++){
					if (cardRefs[x, Y] != null) {
						Card refCard = cardRefs[x, Y];
						s += refCard.isFree ? "<color=black>" : "<color=#555555FF>";
						s += " " + refCard.rank.ToUpper() + refCard.suit;
						s += "</color>";
					}
					else  {
						s += " -- ";//empty slot is needed to keep columns correctly spaced
					}
				}//EO foreach x
				
				s += "\n";
			}//EO foreach Y
			
			//now print x numbers
			s += "      0   1   2   3  4   5   6   7  8   9";
			return s;
		}//EOF printCards

		public static string printToString(object[] array) {
			string s = "[";
			
			// An empty array yields "[]"; a null element throws on ToString.
			for (int x=0, l=array.GetUpperBound(0); x<=l; x++){
				s += array[x].ToString();
				if (x < l) s += ",";
			}
			
			s += "]";
			
			return s;
		}//EOF printToString
		
	}//EO ArrayUtil class
	
	public class CardUtil {
		/// <summary>
		/// Returns a shuffled list; the caller's array keeps its order because only the copy is
		/// shuffled.
		/// </summary>
		public static List<string> getDeck(string[] defaultCards) {
			string[] cards = new string[defaultCards.Length];
			defaultCards.CopyTo(cards, 0);//always make a fresh copy of defaultCards to retain original order
			cards = shuffleCards(cards);//now shuffle it
			List<string> deck = new List<string>();
			foreach (string card in cards) {
				deck.Add(card);
			}
			return deck;
		} //EO getDeck
		
		private static string[] shuffleCards(string[] cards) {
			// Random pair swaps, not Fisher-Yates; a swap may pick the same index twice and do
			// nothing.
			for (int x = 1000; x > 0; x--) {//magic number: loop through 1000 times and swap two random cards each iteration
				// RoundToInt of value*(n-1) gives the end indexes half the weight of the inner
				// ones. Example: n=3 picks 0 with odds of about 0.25, 1 with 0.5 and 2 with 0.25.
				int firstIndex = Mathf.RoundToInt(Random.value*(cards.Length-1));
				int secondIndex = Mathf.RoundToInt(Random.value*(cards.Length-1));
				
				string firstCard = cards[firstIndex];
				string secondCard = cards[secondIndex];
				cards[firstIndex] = secondCard;
				cards[secondIndex] = firstCard;
			}
	
			return cards; //the same cards, shuffled in place
		} //EO shuffleCards
		
		//ace = 1, ten = 10, jack = 10, queen = 10, king = 10
		public static int getRankValue(string rank) {
			// Unknown ranks return 0, and so do multi-char strings not found in the digit run.
			int rankVal = 0;
			// IndexOf finds substrings, so a rank like "34" would also pass and parse to 34; an
			// empty rank matches too and makes int.Parse throw.
			if ("23456789".IndexOf(rank) != -1) {
				rankVal = int.Parse(rank);
			}else {
				switch(rank){
					case "a":
						rankVal = 1;
						break;
					case "t":
						rankVal = 10;
						break;
					case "j":
						rankVal = 10;
						break;
					case "q":
						rankVal = 10;
						break;
					case "k":
						rankVal = 10;
						break;
					default:
						break;
				}//EO switch					
			}// EO else
			
			return rankVal;
		}//EO getRankValue
		
		//ace = 1, ten = 10, jack = 11, queen = 12, king = 13
		public static int getAltRankValue(string rank) {
			// Same parsing as getRankValue, but court cards keep distinct values so they can be
			// ordered.
			int rankVal = 0;
			if ("23456789".IndexOf(rank) != -1) {
				rankVal = int.Parse(rank);
			}else {
				switch(rank){
					case "a":
						rankVal = 1;
						break;
					case "t":
						rankVal = 10;
						break;
					case "j":
						rankVal = 11;
						break;
					case "q":
						rankVal = 12;
						break;
					case "k":
						rankVal = 13;
						break;
					default:
						break;
				}//EO switch					
			}// EO else
			
			return rankVal;
		}//EO getAltRankValue
	} //EO CardUtil class
	
	public class DisplayUtil {
		public static void setSpriteWidth(GameObject sourceObject, float screenWidth){
			float sourceObjectSizeX = sourceObject.GetComponent<SpriteRenderer>().bounds.size.x;
			float ratio = screenWidth / sourceObjectSizeX * sourceObject.transform.localScale.x;
		   	sourceObject.transform.localScale = new Vector3(ratio, ratio, ratio);
		}
		
		public static void setSpriteHeight(GameObject sourceObject, float screenHeight){
			float sourceObjectSizeY = sourceObject.GetComponent<SpriteRenderer>().bounds.size.y;
			float ratio = screenHeight / sourceObjectSizeY * sourceObject.transform.localScale.y;
		   	sourceObject.transform.localScale = new Vector3(ratio, ratio, ratio);
		}
		
		
		public static float getTimeReqdRelativeToScreen(Vector2 startV, Vector2 endV, float relativeSpeed) {
			float dist = Vector2.Distance(startV, endV);
			return dist/relativeSpeed;
		}
		
	} //EO DisplayUtil
	
	public class TableauUtil {
		//returns true if the targetCard IS LEGAL to be placed on top of the selected stock card
		public static bool isLegal(string suit1, string rank1, string suit2, string rank2) {
			// Suits "x" and "t" match anything regardless of rank; suit "t" is set by
			// addTreasureLoop via "tt".
			if (suit1 == "x" || suit2 == "x" || suit1 == "t" || suit2 == "t") return true;// joker is ALWAYS legal
		
			int num1;
			int num2;
			// Only digit ranks reach here, so "t" for ten is handled by the letter checks below.
			// Example: 5 on 4 or 6 is legal, 5 on 7 is not.
			if (int.TryParse(rank1, out num1) && int.TryParse(rank2, out num2)){
				//next two lines deal with 2 chain
				if (num1 == num2+1) return true;
				if (num1 == num2-1) return true;
			}
			//next few lines deal with a/2 k/a chain
			if ((rank1 == "a" && (rank2 == "2" || rank2 == "k")) ||  (rank2 == "a" && (rank1 == "2" || rank1 == "k"))){
				return true;
			}
			//next few lines deal with 9/t chain
			if ((rank1 == "9" && rank2 == "t") ||  (rank2 == "9" && rank1 == "t")){
				return true;
			}
			//next few lines deal with t/j chain
			if ((rank1 == "t" && rank2 == "j") ||  (rank2 == "t" && rank1 == "j")){
				return true;
			}
			//next few lines deal with j/q chain
			if ((rank1 == "j" && (rank2 == "t" || rank2 == "q")) ||  (rank2 == "j" && (rank1 == "t" || rank1 == "q"))){
				return true;
			}
			//next few lines deal with q/k chain
			if ((rank1 == "q" && (rank2 == "j" || rank2 == "k")) ||  (rank2 == "q" && (rank1 == "j" || rank1 == "k"))){
				return true;
			}
			//next few lines deal with k/a chain
			if ((rank1 == "k" && (rank2 == "q" || rank2 == "a")) ||  (rank2 == "k" && (rank1 == "q" || rank1 == "a"))){
				return true;
			}
			return false;
		}//end isLegal
		
		//if yPos is not specified (=-1) return ALL cards. else return only cards on the specified row
		public static List<Card> getTableauAsCardList(Card[,] cardRefs, int yPos = -1) {
			List<Card> cardList = new List<Card>();
			int xLength = cardRefs.GetUpperBound(0);
			int yLength = cardRefs.GetUpperBound(1);
			for (int x=0; x<=xLength; x++) {
				for (int y=0; y<=yLength; y++) {
					if (cardRefs[x, y] != null) {
						if (yPos == -1 || cardRefs[x, y].yPos == yPos) cardList.Add(cardRefs[x, y]);
					} // EO if
				} // EO for y
			} // EO for x
			
			return cardList;
		} // EO getTableauAsCardList
		
		public static Card getCardAt(int x, int y, Card[,] cardRefs) {
			// Out-of-range coordinates return null instead of throwing.
			if (x >= 0 && x<=cardRefs.GetUpperBound(0) && y >= 0 && y <= cardRefs.GetUpperBound(1) &&  cardRefs[x, y] != null) {
				return cardRefs[x, y];
			}
			return null;
		}
		
		public static bool areLegalMovesLeft(Card[,] cardRefs, string activeCard) {
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				// The active card string is rank then suit, e.g. "5h"; it needs at least two
				// characters or Substring throws.
				if (card.isFree && isLegal(activeCard.Substring(1,1),activeCard.Substring(0,1), card.suit, card.rank)) {
					return true;
				}
			}//EO foreach
			return false;
		}//EOF areLegalMovesLeft
		
		
		public static List<Card> getLegalMoves(Card[,] cardRefs, string activeCard) {
			List<Card> freeCards = new List<Card>();
			
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				if (card.isFree && isLegal(activeCard.Substring(1,1),activeCard.Substring(0,1), card.suit, card.rank)) {
					freeCards.Add(card);
				}
			}//EO foreach
			
			return freeCards;
		}//EOF getLegalMoves
		
		public static int getTableauCardsRemaining(Card[,] cardRefs) {
			return getTableauAsCardList(cardRefs).Count;
		}//EOF getTableauCardsRemaining
				
		//a card is free only if it is not lower than any of its 8 neighbors
		public static void updateTableauCards(Card[,] cardRefs, bool printDebug = true) {
			Card cardRef;
			bool isCardFree;
			int xBound = cardRefs.GetUpperBound(0);
			int yBound = cardRefs.GetUpperBound(1);
						
			for (int x=0; x<=xBound; x++) {
				for (int y=0; y<=yBound; y++) {
					if (cardRefs[x, y] != null) { //if card IS present
						cardRef = cardRefs[x, y];
						// Starts free so a card with no neighbours stays free.
						isCardFree = true;//always assume true until proven otherwise by neighbor, so as not to stop checks mid loop
						
						if (x > 0 && isCardFree && cardRefs[x-1, y] != null) {//MIDDLE LEFT [x-1,y] (CAN'T BE DOUBLE)
							isCardFree = isHigher(cardRef, cardRefs[x-1, y]);
						}
						if (x > 0 && y < yBound && isCardFree && cardRefs[x-1, y+1] != null) {//TOP LEFT
							isCardFree = isHigher(cardRef, cardRefs[x-1, y+1]);
						}
						if (y < yBound && isCardFree && cardRefs[x, y+1] != null) {//TOP MIDDLE  
							isCardFree = isHigher(cardRef, cardRefs[x, y+1]);
						}
						if (x < xBound && y < yBound && isCardFree && cardRefs[x+1, y+1] != null) {//TOP RIGHT
							isCardFree = isHigher(cardRef, cardRefs[x+1, y+1]);
						}
						if (x < xBound && isCardFree && cardRefs[x+1, y] != null) {//MIDDLE RIGHT (CAN'T BE DOUBLE)
							isCardFree = isHigher(cardRef, cardRefs[x+1, y]);
						}
						if (x < xBound && y > 0 && isCardFree && cardRefs[x+1, y-1] != null) {//BOTTOM RIGHT
							isCardFree = isHigher(cardRef, cardRefs[x+1, y-1]);
						}
						if (y > 0 && isCardFree && cardRefs[x, y-1] != null) {//BOTTOM MIDDLE
							isCardFree = isHigher(cardRef, cardRefs[x, y-1]);
						}
						if (x > 0 && y > 0 && isCardFree && cardRefs[x-1, y-1] != null) {//BOTTOM LEFT
							isCardFree = isHigher(cardRef, cardRefs[x-1, y-1]);
						}
						cardRef.setFree(isCardFree);
					}//EO if (cardRefs[x, y] != null) --- EO if card IS present
				} //EO for y
			} //EO for x
			
			if(printDebug) Debug.Log(ArrayUtil.printCards(cardRefs));
		} //EOF updatecards
		
		//card is NOT covered by adjCard if it sits at the same or a higher z position
		private static bool isHigher(Card card, Card adjCard) {
			// Equal z counts as not covered, so cards on the same layer never block each other.
			if (card.zPos >= adjCard.zPos) return true;
			
			return false;
		}//EO isHigher
		
		
		
		//mark a percentage of the tableau cards as doubles
		public static void doubleHitLoop(Card[,] cardRefs, float doublePercentRate) {//func only used by c.resetBoard()
			List<Card> eligibleCards = new List<Card>();
			
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				eligibleCards.Add(card);
			}
			// Example: 40 cards at 0.25 gives 10 doubles; a rate above 1 is capped by the card
			// count.
			int doubleCount = Mathf.RoundToInt(eligibleCards.Count * doublePercentRate);
			Debug.Log("doubleCount: " + doubleCount + "  eligibleCards.Count: " + eligibleCards.Count);
			
			while (doubleCount > 0 && eligibleCards.Count > 0) {
				int rndNum = Mathf.RoundToInt(Random.value*(eligibleCards.Count - 1));//random num
				Card rndCard = eligibleCards[rndNum];
				eligibleCards.RemoveAt(rndNum);
				rndCard.setIsDouble(true);
				doubleCount--;
			}
		} //EO doubleHitLoop
		
		public static void addTreasureLoop(int treasureCount, Card[,] cardRefs) {//func only used by c.resetBoard()
			List<Card> eligibleCards = new List<Card>();
			
			int maxZ = 0;
			// minZ starts at 100, so the deepest-card removal assumes z values below 100.
			int minZ = 100;//magic 100
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				if (card.suit != "x" && card.suit != "t"  && !card.isDouble && !card.isFree) {//no treasure cards on wilds, treasure or doubles
					eligibleCards.Add(card);
					if (card.zPos > maxZ) maxZ = card.zPos;
					if (card.zPos < minZ) minZ = card.zPos;
				}
			}
			
			Debug.Log("treasureCount: " + treasureCount + "  eligibleCards.Count: " + eligibleCards.Count);

			// With more than 3 cards, at least 3 cards exist at some z from minZ up, so the loop
			// ends. At 3 or fewer nothing is removed.
			if (eligibleCards.Count > 3) {//remove the 3 deepest cards only if there are more than 3, so the while loop below can always finish
				int eligibleMinZ = minZ;
				List<Card> unreachableCards = new List<Card>();
				// Takes cards layer by layer from the lowest z until 3 are found; one layer may
				// supply all 3.
				while (unreachableCards.Count < 3) {
					foreach (Card card in eligibleCards) {
						if (card.zPos == eligibleMinZ) unreachableCards.Add(card);
						if (unreachableCards.Count >=3) break;
					}
					
					eligibleMinZ++;
				}//EO while
				
				foreach (Card card in unreachableCards) eligibleCards.Remove(card);
			} //EO if
			
			Debug.Log("treasureCount: " + treasureCount + "  eligibleCards.Count after removing most deep: " + eligibleCards.Count);
			
			while (treasureCount > 0 && eligibleCards.Count > 0) {
				int rndNum = Mathf.RoundToInt(Random.value*(eligibleCards.Count - 1));//random num
				
				Card rndCard = eligibleCards[rndNum];
				eligibleCards.RemoveAt(rndNum);
				
				// Changing to "tt" makes the card a treasure card, which isLegal accepts on any
				// move.
				rndCard.changeCard("tt");
				treasureCount--;
			}
		} //EO addTreasureLoop
		
		public static List<Card> revealBoostLoop(int revealBoostLevel, Card[,] cardRefs) {//func only used by c.resetBoard()
			
			int revealCount = revealBoostLevel;
			List<Card> cardsAvailableForReveal = new List<Card>();
			
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				// Only covered cards not already face up are picked; each is picked once. Fewer
				// candidates than the count just reveals all of them.
				if (!card.isFaceUpOverride && !card.isFree) {
					cardsAvailableForReveal.Add(card);
				}
			}
			List<Card> cardsRevealed = new List<Card>();
			while (revealCount > 0 && cardsAvailableForReveal.Count > 0) {
				int rndNum = Mathf.RoundToInt(Random.value*(cardsAvailableForReveal.Count - 1));//random num
				
				Card rndCard = cardsAvailableForReveal[rndNum];
				cardsAvailableForReveal.RemoveAt(rndNum);
				
				rndCard.isFaceUpOverride = true;
				cardsRevealed.Add(rndCard);
				revealCount--;
			}
			
			return cardsRevealed;
		} //EO revealBoostLoop

		//called by controller only
		public static List<Card> getRandomizeCards(int count, Card[,] cardRefs) {
			int randomizeCount = count;
			List<Card> randomizeCards = new List<Card>();
			
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				// Only free, non-wild, non-treasure cards qualify; the picks are returned without
				// changes.
				if (card.suit != "x" && card.suit != "t" && card.isFree) {
					randomizeCards.Add(card);
				}
			}
			
			List<Card> reinitializedCards = new List<Card>();
			
			while (randomizeCount > 0 && randomizeCards.Count > 0) {
				int rndNum = Mathf.RoundToInt(Random.value*(randomizeCards.Count - 1));//random num
				
				Card rndCard = randomizeCards[rndNum];
				randomizeCards.RemoveAt(rndNum);
				
				reinitializedCards.Add(rndCard);
				randomizeCount--;
			}
			
			return reinitializedCards;
		} //EO getRandomizeCards
		
		//called by controller only
		public static void shuffleCards(Card[,] cardRefs) {
			int[] firstCardPositions;
			int[] secondCardPositions;
			Card firstCard;
			Card secondCard;
			int shuffleCount = 1000;//magic number: loop through X times and swap two random cards each iteration
			
			List<Card> tableauCards = getTableauAsCardList(cardRefs);
			 
			// The pre-shuffle positions must be saved first; the validity test below compares each
			// card's saved spot with the spot it would move into.
			foreach (Card card in tableauCards) { //storeOldPos BEFORE shuffling or will intstead update correct values with incorrect values
				card.storeOldPos();
			}
			
			int tableauCount = tableauCards.Count;
			
			while (shuffleCount > 0) {
				// Needs at least one tableau card; an empty tableau makes index -1 and throws.
				firstCard = tableauCards[Mathf.RoundToInt(Random.value*(tableauCount - 1))];
				secondCard = tableauCards[Mathf.RoundToInt(Random.value*(tableauCount - 1))];
				firstCardPositions = new int[]{firstCard.xPos, firstCard.yPos, firstCard.zPos};//store ORIGINAL POSITION values as firstCardPositions
				secondCardPositions = new int[]{secondCard.xPos, secondCard.yPos, secondCard.zPos}; //store ORIGINAL POSITION values as secondCardPositions
				
				bool isValidCard = secondCard.beforeReShufflePos[0] != firstCardPositions[0] || secondCard.beforeReShufflePos[1] != firstCardPositions[1];
				bool isCard2Valid = firstCard.beforeReShufflePos[0] != secondCardPositions[0] || firstCard.beforeReShufflePos[1] != secondCardPositions[1];
				// A swap is skipped if either card would land back in the cell it started in
				// before the shuffle. The same card picked twice always fails this test.
				if (isValidCard && isCard2Valid) { //invalid will equal position in a vertical stack (x and y are same but z is different)
					// Array cells are reassigned before updatePos so each card's new position
					// already matches the array.
					cardRefs[firstCardPositions[0], firstCardPositions[1]] = secondCard;//swap the cards on the Cards[x, y] array
					cardRefs[secondCardPositions[0], secondCardPositions[1]] = firstCard;//swap the cards on the Cards[x, y] array
					secondCard.updatePos(firstCardPositions[0], firstCardPositions[1], firstCardPositions[2]);//Cards[x, y] array altered before invoking updatePos
					firstCard.updatePos(secondCardPositions[0], secondCardPositions[1], secondCardPositions[2]);
				}
				shuffleCount--;
			}
		} //EO shuffleCards
		
		//called by controller only
		public static void invertCards(Card[,] cardRefs) {
			
			List<Card> tableauCards = getTableauAsCardList(cardRefs);
			int offset = 50;
		  
			
			// Layers 1 to 19 get offsets 50, 48, ... 14, so lower layers end up higher. Example:
			// z1 becomes 51, z2 becomes 50. Cards at z 20 or above are not moved.
			for (int z=1; z<20; z++) { //FIRST: reverse the z order by adding a decreasing offset to each z layer
				foreach (Card card in tableauCards) {
					if (card.zPos == z) {
						card.updatePos(card.xPos, card.yPos, card.zPos+offset);
					}
				}
				offset -= 2;
			}
			
			int lowestZ = 100;
			foreach (Card card in tableauCards) {
				if (card.zPos < lowestZ) lowestZ = card.zPos;
			}
			// Example: lowest z 15 gives minus 14, so that card ends at z 1. An empty tableau
			// leaves lowestZ at 100 and the loop does nothing.
			int minus = lowestZ - 1; 
			foreach (Card card in tableauCards) {
				card.updatePos(card.xPos, card.yPos, card.zPos - minus);//shift all cards back down so the lowest z is 1
			}
		} //EO invertCards

		//called by controller only
		public static List<Card> getBlitzCards(int count, Card[,] cardRefs, bool avoidTargets) {
			int blitzCount = count;
			List<Card> blitzCards = new List<Card>();
			
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				if (card.suit != "x" && card.suit != "t" && card.isFree) {
					blitzCards.Add(card);
				}
			}
			
			List<Card> safeTableauCards = new List<Card>();
			
			while (blitzCount > 0 && blitzCards.Count > 0) {
				int rndNum = Mathf.RoundToInt(Random.value*(blitzCards.Count - 1));//random num
				
				Card rndCard = blitzCards[rndNum];
				blitzCards.RemoveAt(rndNum);
				safeTableauCards.Add(rndCard);
				blitzCount--;
			}
			
			return safeTableauCards;
		} //EO getBlitzCards
		
		//called by controller only
		public static List<Card> getEqualValueCards(Card[,] cardRefs, Card chosenCard) {
			List<Card> equalValueCards = new List<Card>();
			
			foreach (Card card in getTableauAsCardList(cardRefs)) {
				// Matches rank only, across any suit, and excludes the chosen card by reference.
				if (card!= chosenCard && card.rank == chosenCard.rank && card.isFree) {
					equalValueCards.Add(card);
				} 
			}
							
			return equalValueCards;
		} //EO getEqualValueCards
	} //EO TableauUtil class
	
	public class WheelUtil {
		
	} //EO WheelUtil class
	
		
} //EO Main
