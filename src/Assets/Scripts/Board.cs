/*
 * Runs one Klondike-style solitaire board: it deals, restarts, saves, restores and finishes games,
 * and it keeps the score, move and time counters and their on-screen labels. A new game starts in
 * one of the Start methods or in RestartGame. Each of these ends up in GenerateCards, which calls
 * ResetGame to despawn the old cards and then spawns 52 pooled cards. After that
 * StartDealAnimation flies the cards out and the hint list is rebuilt. The shared state is
 * listAllCards, stock.listCards, arrayTableauCards (the root card of each column, with further
 * cards reached through cardChild links) and the four foundation lists. Save writes this state to
 * keyed text fields and Load rebuilds it in the same layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PathologicalGames;
using UnityEngine;

public class Board : NorvitiaMonoBehaviour
{
	public enum BOARD_STATE
	{
		NONE = 0,
		PLAYING,
		COMPLETED
	}

	public const int NUM_TABLEAU_SLOTS = 7;
	public const float CARD_OFFSET_Y = 36;
	public const float CARD_OFFSET_CLOSED_Y = 19;
	public const float CARD_OFFSET_SMALL_Y = 20;
	public const float COLUMN_SMALL_SIZE = 386;
	public const int NUM_WINNABLE_FILES = 1;
	/// <summary>
	/// Prefix given to winnableId for daily deals; FinishedGame checks it to tell the goal manager
	/// the finished game was a daily one.
	/// </summary>
	public const string DAILY_ID = "x-";
	/// <summary>
	/// Number of daily deals cycled through; GetDailyItem returns an index from 0 to DAILY_NUM - 1.
	/// </summary>
	public const int DAILY_NUM = 360;

	public const float Z_START = -1;
	public const float ADJUST_Z = 0.000002f;

	public List<Card> listAllCards = new List<Card>();
	/// <summary>
	/// Two-digit card ids for the whole deal: the 28 tableau cards in deal order followed by the 24
	/// stock cards, 104 characters in all; RestartGame feeds it back to GenerateCards to repeat the
	/// same layout.
	/// </summary>
	public string originalCardDeal = string.Empty;
	public BOARD_STATE boardState = BOARD_STATE.NONE;
	public float cardZ;

	public Stock stock;
	public TableauSlot[] arrayTableauSlots;
	public FoundationSlot[] arrayFoundationSlots;
	public UndoSystem undoSystem = new UndoSystem();
	public HintSystem hintSystem = new HintSystem();

	public Transform prefabCard;
	public Transform transformCards;
	public Transform transformFinishedPoint1;
	public Transform transformFinishedPoint2;
	public tk2dSlicedSprite SpriteHintBlackBackground;
	public KxGuiAnchor anchorFoundation1;
	public KxGuiAnchor anchorFoundation2;
	public KxGuiAnchor anchorFoundation3;
	public KxGuiAnchor anchorFoundation4;
	public KxGuiAnchor anchorStockPile;
	public KxGuiAnchor anchorStockWaste;
	public KxGuiAnchor anchorStockDeck;
	public KxGuiAnchor anchorStockGlow;

	/// <summary>
	/// Holds one card per tableau column, the first card dealt into that column; the rest of the
	/// column is reached through cardChild links, and a null entry means an empty column.
	/// </summary>
	public Card[] arrayTableauCards;
	/// <summary>
	/// Four lists whose index matches arrayFoundationSlots; entry 0 of each list is the card whose
	/// suit decides which suit that foundation takes during autocomplete.
	/// </summary>
	public List<Card>[] foundations;

	public bool isCardFlying = false;
	public float boardTime = 0;
	public bool startedTime = false;
	public int lastSetTime = 0;
	public int numMoves = 0;
	public int numScore = 0;
	public int currentScoring = 0;
	public int numStockPasses = 0;
	public uint seedW = 0;
	public uint seedZ = 0;
	public string winnableId = string.Empty;
	/// <summary>
	/// Stays -1 unless the game is a daily deal; LoadDaily sets it from the chosen date.
	/// </summary>
	public int dailyDate = -1; // As INT
	public bool playingOnlyDraw3 = false;
	public bool isAutocompleting = false;
	public bool isDealing = false;
	public bool isDealingOrientationChange = false;
	public Card draggingCard;

	/// <summary>
	/// Does nothing until a deal has been generated. winnableId and dailyDate are copied first
	/// because ResetGame clears both. ResetGame also runs again inside GenerateCards, and
	/// GenerateCards sets winnableId back from its argument only when the deal string is valid.
	/// </summary>
	public void RestartGame()
	{
		if (!string.IsNullOrEmpty(originalCardDeal))
		{
			string originalCardDeal = this.originalCardDeal;
			string winnableId = this.winnableId;
			int dailyDate = this.dailyDate;
			ResetGame();
			GenerateCards(originalCardDeal, winnableId);
			StartDealAnimation();
			// GenerateCards never sets dailyDate, so it is put back here after the deal is
			// rebuilt.
			this.dailyDate = dailyDate; // Keep it for stats
			hintSystem.GenerateHintList();
		}
	}

	/// <summary>
	/// When both custom seeds are nonzero they are stored and applied to the generator, so the same
	/// pair gives the same shuffle. Otherwise the generator's current seeds are only recorded, so
	/// the deal can be logged, saved and uploaded.
	/// </summary>
	public void StartRandomGame(uint customSeedW, uint customSeedZ)
	{
		if (customSeedW != 0 && customSeedZ != 0)
		{
			seedW = customSeedW;
			seedZ = customSeedZ;
			SimpleRNG.SetSeed(seedW, seedZ);
		}
		else
		{
			seedW = SimpleRNG.GetSeedW();
			seedZ = SimpleRNG.GetSeedZ();
		}
		// This runs before the board is reset, so a game still in PLAYING state is counted as
		// abandoned.
		IncreaseNewDealStats();
		// Passing null makes the deal invalid, so GenerateCards picks every card at random.
		GenerateCards(null, null);
		StartDealAnimation();
		Globals.Log("Loading R: " + seedW + ", " + seedZ);
		hintSystem.GenerateHintList();
	}

	/// <summary>
	/// The seeds are recorded before LoadWinnable draws a file and a line, so they are the
	/// generator state from which those picks are made.
	/// </summary>
	public void StartWinnableGame()
	{
		seedW = SimpleRNG.GetSeedW();
		seedZ = SimpleRNG.GetSeedZ();
		IncreaseNewDealStats();
		// LoadWinnable only calls GenerateCards when it finds a deal, so this reset is what clears
		// the old cards if no deal is found.
		ResetGame();
		LoadWinnable();
		StartDealAnimation();
		hintSystem.GenerateHintList();
	}

	public void StartDailyGame(DateTime date)
	{
		seedW = SimpleRNG.GetSeedW();
		seedZ = SimpleRNG.GetSeedZ();
		IncreaseNewDealStats();
		ResetGame();
		LoadDaily(date);
		StartDealAnimation();
		hintSystem.GenerateHintList();
	}

	/// <summary>
	/// Only changes stats when the current board is still PLAYING, so starting a new deal over a
	/// finished or empty board counts nothing. Otherwise the win streak is broken and a played game
	/// is added for the current draw mode.
	/// </summary>
	public void IncreaseNewDealStats()
	{
		if (Globals.options != null && Globals.goalManager != null && boardState == BOARD_STATE.PLAYING)
		{
			Globals.goalManager.PreviousStreakWin = false;
			Globals.goalManager.NumCurrentStreak = 0;
			
			if (Globals.options.useDraw3) {
				Globals.goalManager.NumDeal3GamesPlayed++;
			} else {
				Globals.goalManager.NumDeal1GamesPlayed++;
			}
			
			// With cumulative Vegas scoring, the abandoned game's score, which can be negative, is
			// carried into the running total.
			if (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS && Globals.options.vegasCumulative)
			{
				Globals.options.vegasScore += numScore;
			}
		}
	}

	public void LoadGame()
	{
		Load(NorvitiaSave.SaveType.Local);
	}

	/// <summary>
	/// Puts the board back to an empty PLAYING state: it dims the undo button, hides autocomplete,
	/// zeroes the counters and returns every card to the pool. Vegas games start at -52, one point
	/// for each card.
	/// </summary>
	private void ResetGame()
	{
		Globals.admin.gameMenuBehaviour.SpriteButtonUndo.color = new Color(1, 1, 1, 0.25f);
		Globals.admin.gameMenuBehaviour.SpriteButtonHint.color = new Color(1, 1, 1, 1);
		Globals.admin.goButtonAutoComplete.SetActive(false);
		playingOnlyDraw3 = Globals.options.useDraw3;
		boardState = BOARD_STATE.PLAYING;
		SetupLeftRightHanded();

		startedTime = false;
		boardTime = 0;
		lastSetTime = 0;
		draggingCard = null;
		currentScoring = Globals.options.scoring;
		numMoves = 0;
		numScore = (currentScoring == Globals.SCORING_VEGAS) ? -52 : 0;
		numStockPasses = 0;
		// Callers that keep a deal id set these two fields again after the reset.
		winnableId = string.Empty;
		dailyDate = -1;

		SetMovesText();
		SetScoreText();
		SetTimeText();

		SpawnPool poolMain = PoolManager.Pools["PoolMain"];
		for (int i = 0; i < listAllCards.Count; i++)
		{
			Card card = listAllCards[i];
			if (card != null)
			{
				card.cardParent = null;
				card.cardChild = null;
				// Taking each card out of the stock list here means the next loop only finds stock
				// cards that listAllCards did not hold, so no card is despawned twice by these
				// loops.
				stock.listCards.Remove(card);
				poolMain.Despawn(card.trans);
			}
		}
		listAllCards.Clear();

		for (int i = 0; i < stock.listCards.Count; i++)
		{
			Card card = stock.listCards[i];
			if (card != null)
			{
				card.cardParent = null;
				card.cardChild = null;
				poolMain.Despawn(card.trans);
			}
		}
		stock.listCards.Clear();

		// The undo history is reset so it cannot point at despawned cards.
		undoSystem.Setup();
	}

	/// <summary>
	/// Used only when restoring a save. It spawns all 52 cards in id order (0 to 51) as inactive
	/// objects with no links. Load then sets their state and turns on the cards that appear in the
	/// saved card list.
	/// </summary>
	private void SpawnLoadCards()
	{
		SpawnPool poolMain = PoolManager.Pools["PoolMain"];

		listAllCards.Clear();
		stock.listCards.Clear();

		int count = 0;
		while (count < 52)
		{
			Card.CARD_SUIT suit = Card.GetCardSuitFromId(count);
			int number = Card.GetCardNumberFromId(count);

			Transform cardItem = poolMain.Spawn(prefabCard);
			cardItem.parent = transformCards;
			cardItem.name = string.Format("Card {0}-{1:D2}", suit.ToString(), number);
			cardItem.localScale = Vector3.one;
			cardItem.gameObject.SetActive(false);

			Card card = cardItem.GetComponent<Card>();
			card.cardId = count;
			card.cardSuit = suit;
			card.cardNumber = number;
			card.cardParent = null;
			card.cardChild = null;
			card.boxCollider.enabled = true;

			listAllCards.Add(card);
			count++; // Finished, go to the next card
		}
	}

	/// <summary>
	/// A valid deal string supplies all 52 ids. Otherwise every id is drawn at random, and
	/// xCardsGenerated is shared by the tableau and stock loops so no id repeats across the deck.
	/// The 28 tableau cards are spawned first and linked into columns, then the 24 stock cards are
	/// spawned and handed to the stock.
	/// </summary>
	private void GenerateCards(string deal, string dealId)
	{	// Valid winnable?
		// 28 tableau cards plus 24 stock cards, each written as two digits, gives exactly 104
		// characters. Any other length or a null string falls back to a random deal.
		bool validDeal = deal != null && deal.Length == (28 + 24) * 2;
		int[] xDealCardIds = new int[52];

		ResetGame();

		if (validDeal)
		{
			winnableId = dealId;
			// Load it into an int array
			for (int i = 0; i < deal.Length; i+= 2)
			{
				string xCardIdText = deal[i].ToString() + deal[i + 1];
				// A pair that does not parse becomes -1.
				int iCardId = Globals.TryParseInt(xCardIdText, -1);
				int index = i / 2;
				xDealCardIds[index] = iCardId;
			}
		}

		bool[] xCardsGenerated = new bool[52];
		int xCardId = 0;

		SpawnPool poolMain = PoolManager.Pools["PoolMain"];
		StringBuilder xSb = new StringBuilder();

		originalCardDeal = string.Empty;
		listAllCards.Clear();

		// Generate the 28 at first
		for (int i = 0; i < 28; i++)
		{
			// If valid winnable get the card, otherwise get a random unique card
			if (validDeal)
			{
				xCardId = xDealCardIds[i];
			}
			else
			{
				// GetUniform times 52, cast to int, gives an index from 0 to 51 when the value is
				// below 1; ids already used are drawn again until a free one comes up.
				xCardId = (int)(SimpleRNG.GetUniform() * 52);
				while (xCardsGenerated[xCardId])
				{
					xCardId = (int)(SimpleRNG.GetUniform() * 52);
				}
				xCardsGenerated[xCardId] = true;
			}

			Card.CARD_SUIT xCardSuit = Card.GetCardSuitFromId(xCardId);
			int xCardNumber = Card.GetCardNumberFromId(xCardId);
			
			Transform xCardTransform = poolMain.Spawn(prefabCard);
			xCardTransform.parent = transformCards;
			xCardTransform.name = string.Format("Card {0}-{1:D2}", xCardSuit.ToString(), xCardNumber);
			xCardTransform.localScale = Vector3.one;
			xCardTransform.gameObject.SetActive(false);
			
			Card xCard = xCardTransform.GetComponent<Card>();
			xCard.cardId = xCardId;
			xCard.cardSuit = xCardSuit;
			xCard.cardNumber = xCardNumber;
			xCard.cardParent = null;
			xCard.cardChild = null;
			xCard.boxCollider.enabled = true;
			
			// Every id is written as two digits (for example 7 becomes "07"), so originalCardDeal
			// can later be split into pairs.
			xSb.AppendFormat("{0:D2}", xCardId);
			listAllCards.Add(xCard);
		}

		// Build the tableau columns
		int xMinColumnHeight = 1;
		int xAllCardsIndex = 0;
		Card xOldCard = null;
		Card xCurrentCard = null;

		arrayTableauCards = new Card[NUM_TABLEAU_SLOTS];
		for (int i = 0; i < NUM_TABLEAU_SLOTS; i++)
		{
			for (int j = 0; j < xMinColumnHeight; j++)
			{
				// The card is ready at this point
				xCurrentCard = listAllCards[xAllCardsIndex];

				// Firstly, replace parents and children
				if (j == 0)
				{
					// The first card of a column becomes its root in arrayTableauCards; each later
					// card is linked as the child of the one before it.
					arrayTableauCards[i] = xCurrentCard;
				}
				else
				{
					xCurrentCard.cardParent = xOldCard;
					xOldCard.cardChild = xCurrentCard;
				}

				// Only the last card dealt to each column, the one at the bottom of the stack,
				// starts face up.
				xCurrentCard.opened = j == xMinColumnHeight - 1;
				xOldCard = xCurrentCard;
				xCurrentCard.Setup();
				xCurrentCard.spriteBack.gameObject.SetActive(false);
				xCurrentCard.spriteCard.gameObject.SetActive(false);
				xCurrentCard.gameObject.SetActive(true);

				// Cards wait at the stock deck position, from which StartDealAnimation moves them
				// into their columns.
				xCurrentCard.trans.position = stock.transformDeck.position;

				// Go to the next
				xAllCardsIndex++;
			}
			// Every column starts with the normal spacing; CheckTableauColumnSize may switch it to
			// small spacing later.
			arrayTableauSlots[i].smallCardOffset = false;
			xMinColumnHeight++;
		}

		stock.listCards.Clear();
		// Generate the 24 for the stock
		for (int i = 0; i < 24; i++)
		{
			// If valid winnable get the card, otherwise get a random unique card
			if (validDeal)
			{
				xCardId = xDealCardIds[28 + i];
			}
			else
			{
				xCardId = (int)(SimpleRNG.GetUniform() * 52);
				while (xCardsGenerated[xCardId])
				{
					xCardId = (int)(SimpleRNG.GetUniform() * 52);
				}
				xCardsGenerated[xCardId] = true;
			}
			
			Card.CARD_SUIT xCardSuit = Card.GetCardSuitFromId(xCardId);
			int xCardNumber = Card.GetCardNumberFromId(xCardId);
			
			Transform xCardTransform = poolMain.Spawn(prefabCard);
			xCardTransform.parent = transformCards;
			xCardTransform.name = string.Format("Card {0}-{1:D2}", xCardSuit.ToString(), xCardNumber);
			xCardTransform.localScale = Vector3.one;
			xCardTransform.gameObject.SetActive(false);
			
			Card xCard = xCardTransform.GetComponent<Card>();
			xCard.cardId = xCardId;
			xCard.cardSuit = xCardSuit;
			xCard.cardNumber = xCardNumber;
			xCard.cardParent = null;
			xCard.cardChild = null;
			xCard.boxCollider.enabled = true;

			xCard.opened = true;
			xCard.SetNextZ();
			xCard.currentPosition = xCard.trans.localPosition;
			xCard.Setup();
			xCard.gameObject.SetActive (true);
			xSb.AppendFormat ("{0:D2}", xCardId);

			listAllCards.Add (xCard);
			stock.listCards.Add (xCard);
		}
		// The stock is set up only after all 24 cards are in its list.
		stock.Setup();

		originalCardDeal = xSb.ToString();
		// Foundations always start empty on a new deal.
		foundations = new List<Card>[4];
		foundations[0] = new List<Card>();
		foundations[1] = new List<Card>();
		foundations[2] = new List<Card>();
		foundations[3] = new List<Card>();
	}

	/// <summary>
	/// Moves every card not yet in a foundation onto the foundation of its suit, with a staggered
	/// animation. First, each non-empty foundation claims the suit of its bottom card. Then empty
	/// foundations are handed to the suits still without one, in the order clubs, diamonds, hearts,
	/// spades.
	/// </summary>
	public void DoAutocomplete()
	{
		FoundationSlot clubsSlot = null,diamondsSlot = null, heartsSlot = null,spadesSlot = null;
		int i = 0;
		
		isAutocompleting = true;

		i = 0;
		if (foundations[i] != null && foundations[i].Count >= 1 && foundations[i][0] != null)
		{
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.CLUBS) { clubsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.DIAMONDS) { diamondsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.HEARTS) { heartsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.SPADES) { spadesSlot = arrayFoundationSlots[i]; }
		}
		i = 1;
		if (foundations[i] != null && foundations[i].Count >= 1 && foundations[i][0] != null)
		{
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.CLUBS) { clubsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.DIAMONDS) { diamondsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.HEARTS) { heartsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.SPADES) { spadesSlot = arrayFoundationSlots[i]; }
		}
		i = 2;
		if (foundations[i] != null && foundations[i].Count >= 1 && foundations[i][0] != null)
		{
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.CLUBS) { clubsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.DIAMONDS) { diamondsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.HEARTS) { heartsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.SPADES) { spadesSlot = arrayFoundationSlots[i]; }
		}
		i = 3;
		if (foundations[i] != null && foundations[i].Count >= 1 && foundations[i][0] != null)
		{
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.CLUBS) { clubsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.DIAMONDS) { diamondsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.HEARTS) { heartsSlot = arrayFoundationSlots[i]; }
			if (foundations[i][0].cardSuit == Card.CARD_SUIT.SPADES) { spadesSlot = arrayFoundationSlots[i]; }
		}
		
		
		
		// For example, if only foundation 2 holds hearts, the empty foundations 0, 1 and 3 go to
		// clubs, diamonds and spades in that order.
		i = 0;
		if (foundations[i] != null && foundations[i].Count == 0)
		{
			if (clubsSlot == null) { clubsSlot = arrayFoundationSlots[i]; }
			else if (diamondsSlot == null) { diamondsSlot = arrayFoundationSlots[i]; }
			else if (heartsSlot == null) { heartsSlot = arrayFoundationSlots[i]; }
			else if (spadesSlot == null) { spadesSlot = arrayFoundationSlots[i]; }
		}
		i = 1;
		if (foundations[i] != null && foundations[i].Count == 0)
		{
			if (clubsSlot == null) { clubsSlot = arrayFoundationSlots[i]; }
			else if (diamondsSlot == null) { diamondsSlot = arrayFoundationSlots[i]; }
			else if (heartsSlot == null) { heartsSlot = arrayFoundationSlots[i]; }
			else if (spadesSlot == null) { spadesSlot = arrayFoundationSlots[i]; }
		}
		i = 2;
		if (foundations[i] != null && foundations[i].Count == 0)
		{
			if (clubsSlot == null) { clubsSlot = arrayFoundationSlots[i]; }
			else if (diamondsSlot == null) { diamondsSlot = arrayFoundationSlots[i]; }
			else if (heartsSlot == null) { heartsSlot = arrayFoundationSlots[i]; }
			else if (spadesSlot == null) { spadesSlot = arrayFoundationSlots[i]; }
		}
		i = 3;
		if (foundations[i] != null && foundations[i].Count == 0)
		{
			if (clubsSlot == null) { clubsSlot = arrayFoundationSlots[i]; }
			else if (diamondsSlot == null) { diamondsSlot = arrayFoundationSlots[i]; }
			else if (heartsSlot == null) { heartsSlot = arrayFoundationSlots[i]; }
			else if (spadesSlot == null) { spadesSlot = arrayFoundationSlots[i]; }
		}

		
		// Cards are gathered from a copy of listAllCards, and stock cards are added only when they
		// are not already in the list, so no card is queued twice.
		List<Card> listCheck			= new List<Card>(listAllCards);
		List<Card> arrayCardsToAdd		= new List<Card>();
		for (int j = 0; j < listCheck.Count; j++)
		{
			if (listCheck[j] != null)
			{
				if (!listCheck[j].IsCardInAnyFoundationList())
				{
					arrayCardsToAdd.Add(listCheck[j]);
				}
			}
		}
		for (int j = 0; j < stock.listCards.Count; j++)
		{
			if (stock.listCards[j] != null)
			{
				if (!arrayCardsToAdd.Contains(stock.listCards[j]))
				{
					arrayCardsToAdd.Add(stock.listCards[j]);
				}
			}
		}
		// Sorting by ascending cardNumber sends lower ranks first, so each foundation gets its
		// cards in rank order; List.Sort may reorder cards of equal rank.
		arrayCardsToAdd.Sort(delegate(Card x, Card y) {
			return x.cardNumber.CompareTo(y.cardNumber);
		});

		for (int j = 0; j < arrayCardsToAdd.Count; j++)
		{
			if (arrayCardsToAdd[j] != null)
			{
				FoundationSlot xFoundationSlot = null;
				switch(arrayCardsToAdd[j].cardSuit)
				{
				case Card.CARD_SUIT.CLUBS:		xFoundationSlot = clubsSlot;	break;
				case Card.CARD_SUIT.DIAMONDS:	xFoundationSlot = diamondsSlot;	break;
				case Card.CARD_SUIT.HEARTS:		xFoundationSlot = heartsSlot;	break;
				case Card.CARD_SUIT.SPADES:		xFoundationSlot = spadesSlot;	break;
				}
				// A suit that got no foundation slot is skipped, so its cards stay where they are.
				if (xFoundationSlot != null)
				{
					arrayCardsToAdd[j].opened = true;
					arrayCardsToAdd[j].Setup();
					// Each card gets a delay of 0.1 s per position in the sorted list, so with 30
					// cards left the last one starts after 2.9 s.
					arrayCardsToAdd[j].StartAutocompleteCard(xFoundationSlot.index, j * 0.1f);
				}
			}
		}

		Globals.admin.goButtonAutoComplete.SetActive(false);
	}
	
	/// <summary>
	/// Posts the deal string, the move count and both seeds as form fields, then waits for the
	/// request to finish; the response is not read.
	/// </summary>
	IEnumerator ThreadUploadSuccessfullDeal()
	{
		WWWForm form = new WWWForm();
		form.AddField("Deal", originalCardDeal + "," + numMoves + "," + seedW + "," 
		                      + seedZ);
		form.AddField("Key", "YOUR_UPLOAD_KEY");
		WWW www = new WWW(Globals.GetHttpsUrl(@"https://deals.example/uploaddeal.php"), form);
		yield return www;
	}

	/// <summary>
	/// A null foundation list is skipped. Every other list must hold exactly 13 cards, so four full
	/// suits make 52.
	/// </summary>
	public bool IsGameFinished()
	{
		for (int i = 0; i <= foundations.GetUpperBound(0); i++)
		{
			if (foundations[i] != null)
			{
				if (foundations[i].Count != 13)
				{
					return false;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Marks the board COMPLETED, dims the undo and hint buttons, updates stars, goals, analytics
	/// and social score, and saves. The save at the end stores no game in progress, because Save
	/// only writes one while the state is PLAYING.
	/// </summary>
	public void FinishedGame()
	{
		Globals.Log("Finished Game! " + winnableId);
		isAutocompleting = false;
		
		Globals.admin.goButtonAutoComplete.SetActive(false);
		
		Globals.admin.gameMenuBehaviour.SpriteButtonUndo.color = new Color(1, 1, 1, 0.25f);
		Globals.admin.gameMenuBehaviour.SpriteButtonHint.color = new Color(1, 1, 1, 0.25f);
		
		// Upload deal..
		// Only playing w/draw3 and is not daily
		if (OnlineOptions.uploaddeal == 1 && playingOnlyDraw3 && string.IsNullOrEmpty(winnableId))
		{	
			StartCoroutine(ThreadUploadSuccessfullDeal());
		}
		
		Globals.admin.starsBehaviour.AddStars(1);
		
		boardState = BOARD_STATE.COMPLETED;
		Globals.admin.ShowPanelFinished();

		// The daily flag comes from the DAILY_ID prefix that LoadDaily puts on winnableId.
		Globals.goalManager.SetCompletedGame((int)boardTime, numMoves, playingOnlyDraw3, numScore, winnableId.Trim().StartsWith(Board.DAILY_ID));

		Globals.admin.PlaySoundClip (Globals.admin.soundCore.SoundFinishedPuzzle, false);	
		
		if (NorvitiaNetwork.Instance != null)
		{
			NorvitiaNetwork.Instance.AskRate(true);
		}

		KxGameSocial.Instance.ReportScore();
		
		Globals.admin.AnalyticsLogEventWithParameters("Completed Game", new Dictionary<string, object> {
			{ "GameType", Globals.admin.playScreenBehaviour.previousGameType.ToString() },
			{ "DealType", playingOnlyDraw3 ? "Deal-3" : "Deal-1" },
			{ "Time", ((int)boardTime / 30) * 30 + 30 }, // Rounded by 30 seconds for analytics pre-value
			{ "Moves", numMoves },
			{ "Score", numScore },
			{ "ScoreType", currentScoring.ToString() }
		});

		Globals.saveManager.Save(true);
	}

	/// <summary>
	/// Linear search through listAllCards; returns the first card with a matching suit and number,
	/// or null when none matches.
	/// </summary>
	public Card FindCard(Card.CARD_SUIT cardSuit, int cardNumber)
	{
		for (int i = 0; i < listAllCards.Count; i++)
		{
			Card card = listAllCards[i];
			if (card != null)
			{
				if (card.cardSuit == cardSuit && card.cardNumber == cardNumber)
				{
					return card;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Turns every card face up and cuts every parent-child link in both directions, so no card
	/// stays in a column chain.
	/// </summary>
	public void SetAllCardsOpenedAndRemoveLink()
	{
		for (int i = 0; i < listAllCards.Count; i++)
		{
			Card card = listAllCards[i];
			if (card != null)
			{
				card.opened = true;
				card.Setup();

				// If has parent...
				if (card.cardParent != null)
				{
					card.cardParent.cardChild = null;
				}
				card.cardParent = null;
			}
		}
	}

	/// <summary>
	/// Moves each tableau card from the deck to its place in its column. A card at depth j in
	/// column i goes to the slot position minus j * 19 on y, and starts after 0.1 s for each card
	/// dealt before it.
	/// </summary>
	public void StartDealAnimation()
	{
		isDealing = true;

		int iCount = 0;
		Vector3 vDesiredPosition = Vector3.zero;
		for (int i = 0; i <= arrayTableauCards.GetUpperBound(0); i++)
		{
			Card card = arrayTableauCards[i];
			if (card != null)
			{
				// All dealt cards use the closed-card spacing, even the face-up last card of each
				// column.
				float fOffset = CARD_OFFSET_CLOSED_Y;
				List<Card> listCardsTemp = card.GetAllChildren();
				listCardsTemp.Insert(0, card);
				for (int j = 0; j < listCardsTemp.Count; j++)
				{
					Card cardTemp = listCardsTemp[j];
					if (cardTemp != null)
					{
						vDesiredPosition = arrayTableauSlots[i].trans.localPosition;
						vDesiredPosition.y -= j * fOffset;
						
						// Only the last card of the last column gets the final flag, so with 28
						// cards it is the one starting after 2.7 s.
						cardTemp.StartDealAnimation(vDesiredPosition, iCount * 0.1f, i == arrayTableauCards.GetUpperBound(0) && j == listCardsTemp.Count - 1);
						iCount++;
					}
				}
			}
		}

		Globals.admin.PlaySoundClip (Globals.admin.soundCore.SoundDeal, false);
	}

	/// <summary>
	/// Sorts a copy of all cards by descending cardNumber and starts the finish animation for each
	/// one, 0.1 s apart; the last card in the sorted list gets the final flag.
	/// </summary>
	public void StartFinishedAnimation()
	{
		// Sort cards with aces first
		List<Card> xAllCards = new List<Card> (listAllCards);
		xAllCards.Sort(delegate(Card x, Card y) { 
			return y.cardNumber.CompareTo(x.cardNumber);
		});
		
		for (int i = 0; i < xAllCards.Count; i++)
		{
			Card card = xAllCards[i];
			if (card != null)
			{
				card.StartFinishedAnimation(i * 0.1f, i == xAllCards.Count - 1);
			}
		}
	} 

	/// <summary>
	/// In draw-3 mode the answer is false while the stock holds more than one card. In every other
	/// case it is true only when no card in listAllCards is face down.
	/// </summary>
	public bool CheckIfallCardsAreOpened()
	{
		if (Globals.options.useDraw3 && stock.listCards.Count > 1)
		{
			return false;
		}
		
		for (int i = 0; i < listAllCards.Count; i++)
		{
			Card card = listAllCards[i];
			if (card != null)
			{
				if (!card.opened)
				{
					return false;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Refreshes the back sprite on all board cards and then on the stock cards, so a card in both
	/// lists is refreshed twice.
	/// </summary>
	public void ChangeCardBackSet()
	{
		for (int i = 0; i < listAllCards.Count; i++)
		{
			Card card = listAllCards[i];
			if (card != null)
			{
				card.SetCardBackSprite();
			}
		}
		for (int i = 0; i < stock.listCards.Count; i++)
		{
			Card card = stock.listCards[i];
			if (card != null)
			{
				card.SetCardBackSprite();
			}
		}
	}

	/// <summary>
	/// Mirrors the top row by flipping the sign of each x offset. Right-handed play puts the
	/// foundations at -270, -180, -90 and 0 and the stock parts at +270 and +180; left-handed play
	/// swaps the two sides. Portrait and landscape get the same values. Each anchor is then set up
	/// again so the new offsets take effect.
	/// </summary>
	public void SetupLeftRightHanded()
	{
		bool xIsLeftHanded = Globals.options.useLeftHanded;
		
		anchorFoundation1.Portrait.anchorOffset.x = xIsLeftHanded ? 270 : -270;
		anchorFoundation1.Landscape.anchorOffset.x = xIsLeftHanded ? 270 : -270;
		
		anchorFoundation2.Portrait.anchorOffset.x = xIsLeftHanded ? 180 : -180;
		anchorFoundation2.Landscape.anchorOffset.x = xIsLeftHanded ? 180 : -180;
		
		anchorFoundation3.Portrait.anchorOffset.x = xIsLeftHanded ? 90 : -90;
		anchorFoundation3.Landscape.anchorOffset.x = xIsLeftHanded ? 90 : -90;
		
		anchorFoundation4.Portrait.anchorOffset.x = xIsLeftHanded ? 0 : 0;
		anchorFoundation4.Landscape.anchorOffset.x = xIsLeftHanded ? 0 : 0;
		
		anchorStockPile.Portrait.anchorOffset.x = xIsLeftHanded ? -270 : 270;
		anchorStockPile.Landscape.anchorOffset.x = xIsLeftHanded ? -270 : 270;
		
		anchorStockDeck.Portrait.anchorOffset.x = xIsLeftHanded ? -270 : 270;
		anchorStockDeck.Landscape.anchorOffset.x = xIsLeftHanded ? -270 : 270;
		
		anchorStockWaste.Portrait.anchorOffset.x =  xIsLeftHanded ? -180 : 180;
		anchorStockWaste.Landscape.anchorOffset.x =  xIsLeftHanded ? -180 : 180;
		
		anchorStockGlow.Portrait.anchorOffset.x = xIsLeftHanded ? -270 : 270;
		anchorStockGlow.Landscape.anchorOffset.x = xIsLeftHanded ? -270 : 270;
		
		anchorFoundation1.Setup();
		anchorFoundation2.Setup();
		anchorFoundation3.Setup();
		anchorFoundation4.Setup();
		anchorStockPile.Setup();
		anchorStockDeck.Setup();
		anchorStockWaste.Setup();
		anchorStockGlow.Setup();
	}

	/// <summary>
	/// A column switches to small spacing when its cards measure at least 386 units and the screen
	/// is in landscape; in portrait every column uses normal spacing. Child cards are moved only
	/// when a column's setting actually changes.
	/// </summary>
	public void CheckTableauColumnSize()
	{
		if (arrayTableauCards != null)
		{
			for (int i = 0; i <= arrayTableauCards.GetUpperBound(0); i++)
			{
				Card card = arrayTableauCards[i];
				if (card != null)
				{
					float fSize = card.GetAllChildrenSize();
					bool oldSmallOffset = arrayTableauSlots[i].smallCardOffset;
					bool newStatus = fSize >= COLUMN_SMALL_SIZE;
					
					// Only allow this for landscape orientations...
					if (!Globals.CheckIsLandscape(Globals.admin.currentOrientation))
					{
						newStatus = false;
					}
					
					arrayTableauSlots[i].smallCardOffset = newStatus;
					if (oldSmallOffset != newStatus)
					{
						card.PositionChildCards(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// A face-down card uses 19. A face-up card in a tableau column uses 20 if that column has
	/// small spacing, and 36 otherwise. A null card, or a face-up card outside the tableau, falls
	/// back to 36.
	/// </summary>
	public float GetCardOffsetY(Card sourceCard)
	{
		if (sourceCard != null)
		{
			if (!sourceCard.opened)
			{
				return CARD_OFFSET_CLOSED_Y;
			}
			else
			{
				int tableauSlotIndex = sourceCard.GetCardTableauSlotIndex();
				if (tableauSlotIndex != -1)
				{
					return arrayTableauSlots[tableauSlotIndex].smallCardOffset ? CARD_OFFSET_SMALL_Y : CARD_OFFSET_Y;
				}
			}
		}
		
		return CARD_OFFSET_Y; // Try default...
	}

	/// <summary>
	/// With NUM_WINNABLE_FILES at 1 the file number is always 1, so the file loaded is
	/// "deals/winnable-001". One line of that file is picked at random, and winnableId becomes
	/// "file-line", for example "1-42".
	/// </summary>
	public void LoadWinnable()
	{
		int winnableFile = (int)(SimpleRNG.GetUniform() * NUM_WINNABLE_FILES) + 1;
		string winnableFilename = "winnable-" + winnableFile.ToString().PadLeft(3, '0');
		TextAsset winnableFileTextAsset = Resources.Load<TextAsset>("deals/" + winnableFilename);
		
		string[] xArrayWinnableFile = null;
		string xWinnableDeal = string.Empty;
		if (winnableFileTextAsset != null)
		{
			if(!string.IsNullOrEmpty(winnableFileTextAsset.text))
			{
				// Lines are split on CRLF only, so each deal must sit on its own CRLF-terminated
				// line.
				xArrayWinnableFile = winnableFileTextAsset.text.Split(new string[]{ "\r\n" }, StringSplitOptions.None);				
				int numWinnableDeals = xArrayWinnableFile.GetUpperBound(0) + 1; // Number of deals
				int winnableDeal = (int)(SimpleRNG.GetUniform() * numWinnableDeals);
				if (winnableDeal >= 0 && winnableDeal <= xArrayWinnableFile.GetUpperBound(0))
				{
					xWinnableDeal = xArrayWinnableFile[winnableDeal];
				}
				
				this.winnableId = string.Format("{0}-{1}", winnableFile, winnableDeal);
				Globals.Log("Loading W: " + this.winnableId);
			}
		}
		
		if (!string.IsNullOrEmpty(xWinnableDeal))
		{
			GenerateCards(xWinnableDeal, winnableId);
		}
		else
		{
			// When no deal text was found, winnableId is cleared and no cards are generated here.
			winnableId = string.Empty;
		}
	}
	
	/// <summary>
	/// Picks the line of the daily deals file given by GetDailyItem and gives the game a winnableId
	/// made of DAILY_ID plus that index. dailyDate is set in every case, even when no deal was
	/// found.
	/// </summary>
	public void LoadDaily(DateTime date)
	{
		TextAsset winnableFileTextAsset = Resources.Load<TextAsset>("deals/daily");
		
		string[] xArrayWinnableFile = null;
		string xWinnableDeal = string.Empty;
		if (winnableFileTextAsset != null)
		{
			if(!string.IsNullOrEmpty(winnableFileTextAsset.text))
			{
				xArrayWinnableFile = winnableFileTextAsset.text.Split(new string[]{ "\r\n" }, StringSplitOptions.None);

				int winnableDeal = GetDailyItem(date);
				// The range check also rejects the negative indexes GetDailyItem returns for dates
				// before its start date.
				if (winnableDeal >= 0 && winnableDeal <= xArrayWinnableFile.GetUpperBound(0))
				{
					xWinnableDeal = xArrayWinnableFile[winnableDeal];
				}
				
				this.winnableId = string.Format("{0}{1}", DAILY_ID, winnableDeal);
				Globals.Log("Loading D: " + this.winnableId);
			}
		}
		
		if (!string.IsNullOrEmpty(xWinnableDeal))
		{
			GenerateCards(xWinnableDeal, winnableId);
		}
		else
		{
			winnableId = string.Empty;
		}

		dailyDate = Globals.GetDateAsInt(date);
	}

	/// <summary>
	/// Counts whole days since a fixed start date, adds 1 and wraps at DAILY_NUM. So the start date
	/// itself maps to 1, and 359 days later gives 360 % 360 = 0.
	/// </summary>
	private int GetDailyItem(DateTime date)
	{
		const int SINCE_DATE_OFFSET = 1; // Add 1 so that default will start at 1
		TimeSpan timeSinceStartDate = (date - new DateTime(2016, 1, 1));
		return ((int)timeSinceStartDate.TotalDays + SINCE_DATE_OFFSET) % DAILY_NUM; // From 0 to DAILY_NUM - 1
	}
	
	/// <summary>
	/// Rebuilds a saved game only when the saved state flag says one was in progress. Cards are
	/// spawned in id order and then given their saved face-up state, links and stock membership,
	/// followed by the tableau roots, foundations and undo items. The catch discards any exception,
	/// so a broken entry ends the restore at that step with nothing reported.
	/// </summary>
	public void Load(NorvitiaSave.SaveType saveType)
	{
		try
		{
			bool isPlaying = NorvitiaSave.GetBool("s.s.state", false, saveType);
			if (isPlaying)
			{
				ResetGame();
				SpawnLoadCards();
				
				boardState = BOARD_STATE.PLAYING;

				playingOnlyDraw3 	= NorvitiaSave.GetBool("s.s.playingOnlyDraw3", true, saveType);
				originalCardDeal 	= NorvitiaSave.GetString("s.s.originalCardDeal", string.Empty, saveType);
				stock.index 		= NorvitiaSave.GetInt("s.s.stockIndex", -1, saveType);
				numMoves 			= NorvitiaSave.GetInt("s.s.numMoves", 0, saveType);
				numScore			= NorvitiaSave.GetInt("s.s.numScore", 0, saveType);
				currentScoring		= NorvitiaSave.GetInt("s.s.currentScoring", 0, saveType);
				numStockPasses		= NorvitiaSave.GetInt("s.s.numStockPasses", 0, saveType);
				seedW				= (uint)NorvitiaSave.GetInt("s.s.seedW", 0, saveType);
				seedZ				= (uint)NorvitiaSave.GetInt("s.s.seedZ", 0, saveType);
				winnableId			= NorvitiaSave.GetString("s.s.winnableId", string.Empty, saveType);
				dailyDate			= NorvitiaSave.GetInt("s.s.dailyDate", -1, saveType);
				
				// For a daily game, the daily screen is pointed at the saved date's month. That
				// month gets showingMonth 0, 1 or 2 when it matches the current month, last month
				// or the month before; otherwise the screen is reset to the current date.
				if (dailyDate != -1)
				{
					DateTime currentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
					DateTime selectedDate = Globals.GetIntDateAsDateTime(dailyDate);
					Globals.admin.dailyScreenBehaviour.PreviouslySelectedDate = selectedDate;
					Globals.admin.dailyScreenBehaviour.currentMonth = new DateTime(selectedDate.Year, selectedDate.Month, 1);
					
					int monthToShow = -1;
					currentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
					currentMonth = currentMonth.AddMonths(0);
					// Only the month number is compared, not the year.
					if (Globals.admin.dailyScreenBehaviour.currentMonth.Month == currentMonth.Month)
					{
						monthToShow = 0;
					}
					currentMonth = currentMonth.AddMonths(-1);
					if (Globals.admin.dailyScreenBehaviour.currentMonth.Month == currentMonth.Month)
					{
						monthToShow = 1;
					}
					currentMonth = currentMonth.AddMonths(-1);
					if (Globals.admin.dailyScreenBehaviour.currentMonth.Month == currentMonth.Month)
					{
						monthToShow = 2;
					}
					
					if (monthToShow == -1) // Month not found? Reset it!
					{
						monthToShow = 0;
						selectedDate = DateTime.Now;
						Globals.admin.dailyScreenBehaviour.PreviouslySelectedDate = selectedDate;
						Globals.admin.dailyScreenBehaviour.currentMonth = new DateTime(selectedDate.Year, selectedDate.Month, 1);
					}

					Globals.admin.dailyScreenBehaviour.showingMonth = monthToShow;
				}
				
				SetMovesText();
				SetScoreText();
				// The clock stays stopped after loading; lastSetTime matches the saved seconds so
				// the label shows them.
				startedTime = false;
				boardTime = NorvitiaSave.GetFloat("s.s.time", 0, saveType);
				lastSetTime = (int)boardTime;
				SetTimeText();

				// Each entry has the form "id;opened;parentId;childId;inStock", with -1 for a
				// missing link. Stock cards are appended in file order, and Save writes them in
				// stock order, so the stock keeps its sequence.
				string xCards = NorvitiaSave.GetString("s.s.cards", string.Empty, saveType);
				string[] xArrayCards = xCards.Split(new string[]{ "|" }, StringSplitOptions.RemoveEmptyEntries);
				for (int j = 0; j <= xArrayCards.GetUpperBound(0); j++)
				{
					string[] xArrayCard = xArrayCards[j].Split(new string[]{ ";" }, StringSplitOptions.RemoveEmptyEntries);
					int cardId = Globals.TryParseInt(xArrayCard[0], -1);
					Card card = FindCardWithId(cardId);
					if (card != null)
					{
						card.cardId = cardId;
						card.opened = Globals.TryParseInt(xArrayCard[1].ToString(), 0) == 1;
						card.cardParent = FindCardWithId(Globals.TryParseInt(xArrayCard[2], -1));
						card.cardChild = FindCardWithId(Globals.TryParseInt(xArrayCard[3], -1));
						card.Setup();
						card.gameObject.SetActive(true);

						bool isInStockList = Globals.TryParseInt(xArrayCard[4].ToString(), 0) == 1;
						if (isInStockList)
						{
							stock.listCards.Add(card);
						}
					}
				}

				// Tableau Slots
				arrayTableauCards = new Card[NUM_TABLEAU_SLOTS]; // Clear it first!
				string xTableauTop = NorvitiaSave.GetString("s.s.tableauTop", string.Empty, saveType);
				// The tableau string holds one two-character entry per column. An empty column was
				// saved as "-1", which parses to -1, so FindCardWithId returns null and the column
				// stays empty.
				for (int j = 0; j < xTableauTop.Length; j+= 2)
				{
					string xCardId = xTableauTop[j].ToString() + xTableauTop[j + 1];
					int iCardId = Globals.TryParseInt(xCardId, -1);
					int index = j / 2;
					
					Card card = FindCardWithId(iCardId);
					if (card != null)
					{
						arrayTableauCards[index] = card;
					}
				}

				foundations = new List<Card>[4];
				foundations[0] = new List<Card>();
				foundations[1] = new List<Card>();
				foundations[2] = new List<Card>();
				foundations[3] = new List<Card>();
				
				string xCardFoundations = NorvitiaSave.GetString("s.s.foundations", string.Empty, saveType);
				
				// The foundation string has one group per foundation separated by "|", each group
				// being two-digit ids from bottom to top; an empty foundation is an empty group.
				string[] xArrayFoundations = xCardFoundations.Split(new string[]{ "|" }, StringSplitOptions.None);
				for (int j = 0; j <= xArrayFoundations.GetUpperBound(0); j++)
				{
					// firstly divide it in 2 digit string
					string xArrayFoundation = xArrayFoundations[j];
					
					for (int l = 0; l < xArrayFoundation.Length; l+= 2)
					{
						string xCardId = xArrayFoundation[l].ToString() + xArrayFoundation[l + 1];
						int iCardId = Globals.TryParseInt(xCardId, -1);
						
						Card card = FindCardWithId(iCardId);
						if (card != null)
						{
							foundations[j].Add (card);
						}
					}
				}

				string xCardUndos = NorvitiaSave.GetString("s.s.undos", string.Empty, saveType);
				string[] xArrayUndos = xCardUndos.Split(new string[]{ "|" }, StringSplitOptions.RemoveEmptyEntries);
				for (int j = 0; j <= xArrayUndos.GetUpperBound(0); j++)
				{
					// Each undo entry has the form
					// "type;indexFrom;sourceId;moveFromId;opened;score", the same order that Save
					// writes.
					string[] xArrayUndo = xArrayUndos[j].Split(new string[]{ ";" }, StringSplitOptions.RemoveEmptyEntries);
					UndoItem item = new UndoItem();
					item.undoFrom = (UndoSystem.UNDO_TYPE)Globals.TryParseInt(xArrayUndo[0], 0);
					item.indexFrom = Globals.TryParseInt(xArrayUndo[1], -1);
					item.cardSource = FindCardWithId(Globals.TryParseInt(xArrayUndo[2], -1));
					item.cardMoveFrom = FindCardWithId(Globals.TryParseInt(xArrayUndo[3], -1));
					item.cardMoveFromOpened = Globals.TryParseInt(xArrayUndo[4].ToString(), 0) == 1;
					item.score = Globals.TryParseInt(xArrayUndo[5], 0);
					undoSystem.listUndoItems.Add(item);
					// Any restored undo item makes the undo button fully opaque.
					Globals.admin.gameMenuBehaviour.SpriteButtonUndo.color = new Color(1, 1, 1, 1);
				}

				// Card positions are not saved, so the orientation handler places the restored
				// cards on their slots.
				OnOrientationChanged();
				
				// Re-Generate ListHint
				hintSystem.GenerateHintList();
			}
		}
		catch (Exception)
		{
		}
	}
	
	/// <summary>
	/// Saves nothing but a false state flag unless the game is being played. Autocomplete counts as
	/// completed, so a game in the middle of autocompleting is not saved as in progress.
	/// </summary>
	public void Save()
	{
		BOARD_STATE xCurrentState = boardState;
		if (isAutocompleting)
		{
			xCurrentState = BOARD_STATE.COMPLETED; // Will not save
		}

		NorvitiaSave.SetBool("s.s.state", xCurrentState == BOARD_STATE.PLAYING);
		if (xCurrentState == BOARD_STATE.PLAYING)
		{
			StringBuilder xSb = new StringBuilder();

			NorvitiaSave.SetInt("s.s.time", (int)boardTime);
			NorvitiaSave.SetString("s.s.originalCardDeal", originalCardDeal);
			NorvitiaSave.SetBool("s.s.playingOnlyDraw3", playingOnlyDraw3);
			NorvitiaSave.SetInt("s.s.stockIndex", stock.index);
			NorvitiaSave.SetInt("s.s.numMoves", numMoves);
			NorvitiaSave.SetInt("s.s.numScore", numScore);
			NorvitiaSave.SetInt("s.s.currentScoring", currentScoring);
			NorvitiaSave.SetInt("s.s.numStockPasses", numStockPasses);
			NorvitiaSave.SetInt("s.s.seedW", (int)seedW);
			NorvitiaSave.SetInt("s.s.seedZ", (int)seedZ);
			NorvitiaSave.SetString("s.s.winnableId", winnableId);
			NorvitiaSave.SetInt("s.s.dailyDate", dailyDate);
			
			// Need to reorder it to make a stock with a correct order!
			List<Card> listCardsTemp = new List<Card>(listAllCards);
			for (int i = 0; i < stock.listCards.Count; i++)
			{
				Card card = stock.listCards[i];
				if (card != null)
				{
					listCardsTemp.Remove(card);
					listCardsTemp.Add(card);
				}
			}
			
			xSb = new StringBuilder();
			for (int i = 0; i < listCardsTemp.Count; i++)
			{
				Card card = listCardsTemp[i];
				if (card != null)
				{
					xSb.AppendFormat("{0};{1};{2};{3};{4}",
					                 card.cardId,
					                 card.opened ? 1 : 0,
					                 card.cardParent != null ? card.cardParent.cardId : -1, 
					                 card.cardChild != null ? card.cardChild.cardId : -1, 
					                 card.IsCardInStockList() ? 1 : 0);
					if (i != listCardsTemp.Count - 1)
					{
						xSb.Append("|");
					}
				}
			}
			NorvitiaSave.SetString("s.s.cards", xSb.ToString());
			
			// Tableau Slots
			xSb = new StringBuilder();
			for (int i = 0; i <= arrayTableauCards.GetUpperBound(0); i++)
			{
				Card card = arrayTableauCards[i];
				if (card != null)
				{
					// Card ids are written as two digits so Load can read this string two
					// characters at a time.
					xSb.AppendFormat("{0:D2}", card.cardId);
				}
				else
				{
					xSb.Append("-1");
				}
			}
			NorvitiaSave.SetString("s.s.tableauTop", xSb.ToString());
			
			xSb = new StringBuilder();
			if (foundations != null)
			{
				for (int i = 0; i <= foundations.GetUpperBound(0); i++)
				{
					List<Card> xFoundedCards = foundations[i];
					if (xFoundedCards !=  null)
					{
						for (int j = 0; j < xFoundedCards.Count; j++)
						{
							if (xFoundedCards[j] != null)
							{
								xSb.AppendFormat("{0:D2}", xFoundedCards[j].cardId);
							}
						}
						// A "|" follows every foundation except the last, so four foundations
						// always give four groups even when some are empty.
						if (i != foundations.GetUpperBound(0))
						{
							xSb.Append("|");
						}
					}
				}
			}
			NorvitiaSave.SetString("s.s.foundations", xSb.ToString());
			
			xSb = new StringBuilder();
			for (int i = 0; i < undoSystem.listUndoItems.Count; i++)
			{
				UndoItem item = undoSystem.listUndoItems[i];
				if (item != null)
				{
					xSb.AppendFormat("{0};{1};{2};{3};{4};{5}",
					                 (int)item.undoFrom,
					                 item.indexFrom,
					                 item.cardSource != null ? item.cardSource.cardId : -1,
					                 item.cardMoveFrom != null ? item.cardMoveFrom.cardId : -1,
					                 item.cardMoveFromOpened ? 1 : 0,
					                 item.score);
					if (i != undoSystem.listUndoItems.Count - 1)
					{
						xSb.Append("|");
					}
				}
			}
			NorvitiaSave.SetString("s.s.undos", xSb.ToString());
		}
	}
	
	/// <summary>
	/// Runs after a screen rotation and at the end of Load. It stops any hint, flags a rotation
	/// that happens during the deal, works out the column spacing again, and puts each tableau
	/// root, every foundation card and the stock on their slot positions.
	/// </summary>
	public void OnOrientationChanged()
	{
		hintSystem.StopShowHint(); // A hint's card would go back to its place from before the turn
		if (isDealing)
		{
			isDealingOrientationChange = true;
		}
		
		CheckTableauColumnSize();
		if (arrayTableauCards != null)
		{
			for (int i = 0; i <= arrayTableauCards.GetUpperBound(0); i++)
			{
				if (arrayTableauCards[i] != null)
				{
					arrayTableauCards[i].SetCardPosition(arrayTableauSlots[i].trans.localPosition);
				}
			}
		}
		if (foundations != null)
		{
			for (int i = 0; i <= foundations.GetUpperBound(0); i++)
			{
				for (int j = 0; j < foundations[i].Count; j++)
				{
					foundations[i][j].SetCardPosition(arrayFoundationSlots[i].trans.localPosition);
				}
			}
		}

		stock.OnOrientationChanged();
	} 

	/// <summary>
	/// -1 marks a missing card in every saved string, so it returns null right away; any other id
	/// is looked up linearly in listAllCards.
	/// </summary>
	public Card FindCardWithId(int id)
	{
		if (id == -1)
		{
			return null;
		}
		
		for (int i = 0; i < listAllCards.Count; i++)
		{
			Card card = listAllCards[i];
			if (card != null)
			{
				if (card.cardId == id)
				{
					return card;
				}
			}
		}
		return null;
	} 

	public bool IsShowingMainPanel()
	{
		return Globals.admin.currentMainPanel != null;
	}
	
	/// <summary>
	/// Adds the change to the score and refreshes the label. In Vegas scoring the best score is
	/// compared against the game score, plus the running total when cumulative Vegas is on.
	/// </summary>
	public void IncreaseScore(int score)
	{
		numScore += score;
		SetScoreText();
		if (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS)
		{
			int vegasScore = numScore;
			if (Globals.options.vegasCumulative)
			{
				vegasScore += Globals.options.vegasScore;
			}
			if (Globals.goalManager.BestVegasScore < vegasScore)
			{
				Globals.goalManager.BestVegasScore = vegasScore;
			}
		}
	}
	
	/// <summary>
	/// Each move also adds to the total-moves stat of the current draw mode.
	/// </summary>
	public void IncreaseMoves()
	{
		numMoves++;
		SetMovesText();

		if (Globals.goalManager != null && Globals.options != null)
		{
			if (Globals.options.useDraw3) {
				Globals.goalManager.NumDeal3TotalMoves++;
			} else {
				Globals.goalManager.NumDeal1TotalMoves++;
			}
		}
	}

	public void SetMovesText()
	{
		Globals.admin.textMoves.text = Globals.textManager.GetText("moves", " ") + numMoves;
		Globals.admin.textMoves.Commit();
		Globals.admin.textMovesShadow.text = Globals.admin.textMoves.text;
		Globals.admin.textMovesShadow.Commit();
	}
	
	public void SetScoreText()
	{
		// In Vegas scoring the label shows a dollar amount that includes the running total when
		// cumulative Vegas is on; otherwise it shows the raw score.
		int vegasScore = numScore;
		string xScoreText = numScore.ToString();
		if (currentScoring == Globals.SCORING_VEGAS && Globals.options.vegasCumulative)
		{
			vegasScore += Globals.options.vegasScore;
		}
		if (currentScoring == Globals.SCORING_VEGAS)
		{
			xScoreText = GetDollarString(vegasScore);
		}
		Globals.admin.textScore.text = Globals.textManager.GetText("score", " ") + xScoreText;
		Globals.admin.textScore.Commit();
		Globals.admin.textScoreShadow.text = Globals.admin.textScore.text;
		Globals.admin.textScoreShadow.Commit();
	}

	public string GetDollarString(int score)
	{
		// The minus sign goes in front of the dollar sign: -52 gives "-$52" and 10 gives "$10".
		return string.Format("{0}${1}", score < 0 ? "-" : string.Empty, Mathf.Abs(score));
	}
	
	public void SetTimeText()
	{
		// Shows the whole seconds as minutes and seconds, two digits each, so 125 gives "02:05".
		Globals.admin.textTime.text = string.Format("{0:00}:{01:00}", lastSetTime/60, lastSetTime%60);
		Globals.admin.textTime.Commit();
		Globals.admin.textTimeShadow.text = Globals.admin.textTime.text;
		Globals.admin.textTimeShadow.Commit();
	}

	public void Update()
	{
		switch (boardState)
		{
			case BOARD_STATE.PLAYING:
				UpdatePlaying();
				break;
		}
	}
	
	/// <summary>
	/// The clock runs only after startedTime is set and while no main panel is open. The label and
	/// the total-time stat update once per whole second, so each second is counted once however
	/// many frames it takes.
	/// </summary>
	public void UpdatePlaying()
	{
		if (startedTime && !IsShowingMainPanel())
		{
			boardTime += Time.deltaTime;
			if ((int)boardTime != lastSetTime)
			{
				lastSetTime = (int)boardTime;
				SetTimeText();

				if (Globals.goalManager != null && Globals.options != null) {
					if (Globals.options.useDraw3) {
						Globals.goalManager.NumDeal3TotalTime++;
					} else {
						Globals.goalManager.NumDeal1TotalTime++;
					}
				}
			}
		}
	}
}
