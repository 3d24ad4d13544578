/*
 * Models one solitaire card and the moves made with it. Cards in a column form a doubly linked
 * chain through cardParent and cardChild, and moving a card carries its whole chain below it.
 * Pointer click, drag and drop handlers first check the shared board flags, then call
 * DoMoveToFoundation, DoMoveToTableauTop or DoMoveToCard. Each of these scores the move, records
 * an undo entry and calls MovedCard. MovedCard detaches the card from the stock, tableau and
 * foundation containers, turns up the exposed parent and starts FlyCard. When the tween ends,
 * FlyCardFinished restores colliders, lays out the children and runs the hint, autocomplete and
 * game-finished checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Handles Unity EventSystem pointer events itself, so a card's collider is what makes it
/// clickable, draggable and a drop target.
/// </summary>
public class Card : NorvitiaMonoBehaviour,
IPointerClickHandler,
IDragHandler,
IBeginDragHandler,
IEndDragHandler,
IDropHandler
{
	public tk2dSprite spriteCard;
	public tk2dSprite spriteBack;
	public BoxCollider boxCollider;
	/// <summary>
	/// The card directly below this one in its column, or null if it is the last card. SetChildCard
	/// sets this link together with the child's cardParent.
	/// </summary>
	public Card cardChild;
	public Card cardParent;
	/// <summary>
	/// Both stay -1 until assigned. cardNumber counts 1 (ace) to 13 (king).
	/// </summary>
	public int cardNumber = -1;
	public int cardId = -1;
	public Card.CARD_SUIT cardSuit;
	/// <summary>
	/// Resting position in local space. A card flies back here when a drag or drop is rejected, and
	/// FlyCardFinished refreshes it.
	/// </summary>
	public Vector3 currentPosition = Vector3.zero;
	public bool opened;
	
	/// <summary>
	/// Active move tween. FlyCardFinished forces the children's tweens to their end through this
	/// field before clearing it.
	/// </summary>
	public Tweener tweenerFly;
	public bool isFlying;
	
	/// <summary>
	/// Columns whose colliders FlyCard turned off for the flight: the card's old chain and its
	/// destination chain. FlyCardFinished turns them back on and clears these fields.
	/// </summary>
	private Card cardFlyingFirst;
	private List<Card> listFlyingSet;
	private Card cardToFlyingFirst;
	private List<Card> listToFlyingSet;
	
	public enum CARD_SUIT
	{
		/// <summary>
		/// Returned by GetCardSuitFromId for ids outside 0 to 51.
		/// </summary>
		NONE,
		CLUBS,
		DIAMONDS,
		HEARTS,
		SPADES
	}
	
	//Card
	public const float TIME_FLY = 0.35f;
	/// <summary>
	/// Length of each half of the flip animation, so a full flip takes twice this.
	/// </summary>
	public const float TIME_FLIP = 0.1f;
	public const int CARD_NUMBER_KING = 13;
	public const int CARD_NUMBER_ACE = 1;
	
	//Drag
	private bool isValidDrag;
	/// <summary>
	/// Cards carried with the dragged card, nearest first. They are captured at drag start and
	/// moved by the same delta.
	/// </summary>
	private List<Card> listDraggingChildren;
	/// <summary>
	/// World units per screen pixel, used to turn pointer delta into local movement.
	/// </summary>
	private float dragMoveScale;
	/// <summary>
	/// Set once something has already positioned the card, such as FlyCard or CancelDrag, so
	/// OnEndDrag does not fly it back to currentPosition.
	/// </summary>
	private bool didHandleDropCard;
	
	/// <summary>
	/// Refreshes both sprites, resets any flip scaling left over, and shows exactly one face
	/// according to opened.
	/// </summary>
	public void Setup()
	{
		this.spriteCard.SetSprite(this.GetSpriteName());
		this.SetCardBackSprite();

		this.spriteCard.transK.localScale = Vector3.one;
		this.spriteBack.transK.localScale = Vector3.one;

		this.spriteCard.gameObject.SetActive(this.opened);
		this.spriteBack.gameObject.SetActive(!this.opened);
	}

	public void SetCardBackSprite()
	{
		// The back set option is padded to two digits, so option 3 gives "cardback-03".
		this.spriteBack.SetSprite("cardback-" + Globals.options.cardBackSet.ToString().PadLeft(2,'0'));
	}

	public string GetSpriteName()
	{
		string spriteSuit = string.Empty;
		switch (this.cardSuit)
		{
			case Card.CARD_SUIT.DIAMONDS: spriteSuit = "diamonds"; break;
			case Card.CARD_SUIT.HEARTS: spriteSuit = "hearts"; break;
			case Card.CARD_SUIT.SPADES: spriteSuit = "spades"; break;
			case Card.CARD_SUIT.CLUBS: spriteSuit = "clubs"; break;
		}

		// Example: hearts with cardNumber 1 gives "hearts-01", and spades 12 gives "spades-12".
		return spriteSuit + "-" + this.cardNumber.ToString().PadLeft(2,'0');
	}

	/// <summary>
	/// Ids split into blocks of 13: 0–12 hearts, 13–25 diamonds, 26–38 spades, 39–51 clubs.
	/// </summary>
	public static Card.CARD_SUIT GetCardSuitFromId(int id)
	{
		if (id >= 0 && id <= 12) { return Card.CARD_SUIT.HEARTS; }
		else if (id >= CARD_NUMBER_KING && id <= 25) { return Card.CARD_SUIT.DIAMONDS; }
		else if (id >= 26 && id <= 38) { return Card.CARD_SUIT.SPADES; }
		else if (id >= 39 && id <= 51) { return Card.CARD_SUIT.CLUBS; }

		return Card.CARD_SUIT.NONE;
	}

	/// <summary>
	/// Takes the offset within the suit block and adds one. Example: id 27 is in the spades block,
	/// 27 - 26 = 1, and that returns 2. Id 13 gives 0 + 1 = 1, an ace. Out-of-range ids return -1.
	/// </summary>
	public static int GetCardNumberFromId(int id)
	{
		int cardNumber = -1;		
		if (id >= 0 && id <= 12) { cardNumber = id; }
		else if (id >= CARD_NUMBER_KING && id <= 25) { cardNumber = (id - CARD_NUMBER_KING); }
		else if (id >= 26 && id <= 38) { cardNumber = (id - 26); }
		else if (id >= 39 && id <= 51) { cardNumber = (id - 39); }

		//Count starting at 1 numbers, ace to king
		if (cardNumber == -1) { return -1; }
		else { return (cardNumber + 1); }
    }
	
	/// <summary>
	/// Hint display is stopped and the timer started before the state checks, so even an ignored
	/// click does both.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData)
	{
		Globals.admin.board.hintSystem.StopShowHint();
		Globals.admin.board.startedTime = true;
		
		if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING) { return; }
		if (Globals.admin.board.isAutocompleting || Globals.admin.board.isDealing) { return; }
		if (Globals.admin.board.isCardFlying) { return; }

		Card currentCard = this;
		if (!this.opened)
		{
			// A click on a face-down card acts on the first face-up card below it in the chain,
			// unless that card is mid-flight.
			Card firstOpenedCard = this.FindFirstOpenedCardRecursively(this);
			if (firstOpenedCard != null && !firstOpenedCard.isFlying) { currentCard = firstOpenedCard; }
		}
		
		// A click plays the first hint found for this card. It is not a move chosen by the player.
		HintItem hintItem = Globals.admin.board.hintSystem.FindFirstCardHintItem(currentCard);
		if (hintItem != null)
		{
			switch	(hintItem.hintTargetType)
			{
				case HintSystem.HINT_TARGET_TYPE.FOUNDATION:
					if (hintItem.cardSource != null && hintItem.index != -1)
					{
						// Raises the source card and its chain in depth before the flight so they
						// draw above the cards they pass over.
						hintItem.cardSource.PositionChildCards(true);
						hintItem.cardSource.DoMoveToFoundation(hintItem.index);
					}
					break;
				case HintSystem.HINT_TARGET_TYPE.TABLEAU:
				if (hintItem.cardSource != null && hintItem.index != -1)
				{
					hintItem.cardSource.PositionChildCards(true);
					hintItem.cardSource.DoMoveToTableauTop(hintItem.index);
				}
					break;
				case HintSystem.HINT_TARGET_TYPE.CARD:
					if (hintItem.cardTarget != null && hintItem.cardSource != null)
					{
						hintItem.cardSource.PositionChildCards(true);
						// DoMoveToCard runs on the receiving card and takes the card being moved
						// as its argument.
						hintItem.cardTarget.DoMoveToCard(hintItem.cardSource);
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Only runs after OnBeginDrag accepted the drag.
	/// </summary>
	public void OnDrag (PointerEventData eventData)
	{
		if (!this.isValidDrag) { return; }
		
		Vector3 moveVector = new Vector3(eventData.delta.x*this.dragMoveScale,eventData.delta.y*this.dragMoveScale,0.0f);
		this.trans.localPosition += moveVector;
		// Puts the dragged card one ADJUST_Z step past the newest depth from SetNextZ. Each child
		// i is moved a further (i+1) steps, so the held stack stays layered in order.
		this.trans.SetZ(Board.Z_START+Globals.admin.board.cardZ - Board.ADJUST_Z);
		
		if (this.listDraggingChildren != null)
		{
			for (int i=0;i<this.listDraggingChildren.Count;i++)
			{
				Card childCard = this.listDraggingChildren[i];
				if (childCard != null)
				{
					childCard.trans.localPosition += moveVector;
					childCard.trans.SetZ(Board.Z_START+Globals.admin.board.cardZ - Board.ADJUST_Z - ((i+1)*Board.ADJUST_Z));
				}
			}
		}
	}
	
	public void OnBeginDrag (PointerEventData eventData)
	{
		Globals.admin.board.hintSystem.StopShowHint();

		// Example: a camera showing 10 world units across 1000 pixels gives 0.01 units per pixel
		// of drag delta.
		this.dragMoveScale = Globals.admin.tk2dCameraGame.ScreenExtents.height / Globals.admin.cameraGame.pixelHeight;
		if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING)
		{
			this.CancelDrag(eventData);
			return;
		}
		if (Globals.admin.board.isAutocompleting || Globals.admin.board.isDealing) 
		{ 
			this.CancelDrag(eventData);
			return; 
		}
		
		// A face-down card never drags itself. The drag is handed to the first face-up card below
		// it, so grabbing a closed card picks up the open run beneath it.
		if (!this.opened)
		{
			this.CancelDrag(eventData);
			Card firstOpenedCard = this.FindFirstOpenedCardRecursively(this);
			if (firstOpenedCard != null && !firstOpenedCard.isFlying)
			{
				eventData.pointerDrag = firstOpenedCard.gameObject;
				ExecuteEvents.Execute(firstOpenedCard.gameObject, eventData, ExecuteEvents.beginDragHandler);
			}
			return;
		}
		// From the stock, only the card at the stock's current index can be picked up.
		if (this.IsCardInStockList() && !this.IsCardCurrentStockCard())
		{
			this.CancelDrag(eventData);
			return;
		}
		// A card inside a foundation can be dragged only if it is that foundation's top card.
		if (this.IsCardInAnyFoundationList() && this.IsCardInTopFoundationList() == -1)
		{
			this.CancelDrag(eventData);
			return;
		}
		// Only one drag may be active on the board at a time.
		if (Globals.admin.board.draggingCard != null)
		{
			this.CancelDrag(eventData);
			return;
		}
		
		this.isValidDrag = true;
		this.didHandleDropCard = false;
		
		Globals.admin.board.startedTime = true;
		Globals.admin.board.draggingCard = this;
		// Brings the picked-up stack to the front and re-lays it before the children are captured.
		this.PositionChildCards(true);
		this.listDraggingChildren = this.GetAllChildren();

		//Disable Box colliders when holding cards, return to original state when dropped
		this.SetCollider(false, this.listDraggingChildren);
	}
	
	/// <summary>
	/// The EventSystem raises drop before end-drag. A successful drop has already called FlyCard,
	/// which sets didHandleDropCard, so the fly-back below is skipped.
	/// </summary>
	public void OnEndDrag (PointerEventData eventData)
	{
		if (!this.isValidDrag) { return; }

		// A card still flying gets its colliders back from FlyCardFinished instead.
		if (!this.isFlying) { this.SetCollider(true, this.listDraggingChildren); }
		this.PositionChildCards(true);
		this.listDraggingChildren = null;
		Globals.admin.board.draggingCard = null;
		
		if (!this.didHandleDropCard) { this.FlyCard(this.currentPosition, null, false, false, false); }
	}

	/// <summary>
	/// Runs on the card under the pointer. The dragged card is found through pointerDrag.
	/// </summary>
	public void OnDrop (PointerEventData eventData)
	{
		if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING) {  return; }
		if (Globals.admin.board.isAutocompleting || Globals.admin.board.isDealing) { return; }

		if (eventData.pointerDrag != null)
		{
			Card dropCard = eventData.pointerDrag.GetComponent<Card>();
			if (dropCard != null)
			{
				if (dropCard.IsCardInStockList() && !dropCard.IsCardCurrentStockCard()) 
				{
					return;
				}

				// A drop on a covered or face-down card is passed down to the last card of its
				// chain. If this card is itself the last card, the move is rejected and the
				// dragged card flies home.
				if (this.cardChild != null || !this.opened) //Can't move cards to spots that have child cards (only the bottom card can be moved)
				{
					Card lastChildCard = this.FindLastChildCard();
					if (lastChildCard != null && lastChildCard != this)
					{
						ExecuteEvents.Execute(lastChildCard.gameObject, eventData, ExecuteEvents.dropHandler);
					}
					else
					{
						dropCard.FlyCard(dropCard.currentPosition, null, false, false, false);
					}
					return;
				}

				int topFoundationIndex = this.IsCardInTopFoundationList();
				// A foundation accepts only a single card with no children, of the same suit and
				// one rank higher.
				if (topFoundationIndex != -1 && this.CanFoundationCardBeMovedHere(dropCard) && dropCard.cardChild == null) 
				{
					dropCard.DoMoveToFoundation(topFoundationIndex);
					return;
				}
				else if (topFoundationIndex != -1 || (this.IsCardInAnyFoundationList() && topFoundationIndex == -1))
				{
					dropCard.FlyCard(dropCard.currentPosition, null, false, false, false);
					return;
				}
				else if (this.IsCardInStockList())
				{
					dropCard.FlyCard(dropCard.currentPosition, null, false, false, false);
					return;
				}
				// Ordinary tableau rule: opposite colour and one rank lower, as tested by
				// CanCardBeMovedHere.
				if (!this.CanCardBeMovedHere(dropCard))
				{
					dropCard.FlyCard(dropCard.currentPosition, null, false, false, false);
					return;
				}

				this.DoMoveToCard(dropCard);
			}
		}
	}

	/// <summary>
	/// Clears the drag flags so the later drag and end-drag callbacks do nothing for this attempt.
	/// </summary>
	private void CancelDrag(PointerEventData eventData)
	{
		this.isValidDrag = false;
		this.didHandleDropCard = true;
		ExecuteEvents.Execute(this.gameObject, eventData, ExecuteEvents.endDragHandler);
	}
	
	public void DoMoveToTableauTop(int listIndex)
	{
		//Don't add points for tableau until parent card has been flipped (if it exists), if it doesn't then allow scoring
		bool waitFlip = (Globals.admin.board.currentScoring != Globals.SCORING_VEGAS && this.cardParent != null && !this.cardParent.opened);
		int scoreChange = 0;
		if (this.IsCardInStockList()) 
		{ 
			scoreChange = (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? 0 : 5;
			Globals.admin.board.IncreaseScore(scoreChange); 
		}
		Globals.admin.board.undoSystem.AddCardUndo(this, scoreChange + (waitFlip ? 5 : 0));
		
		// MovedCard clears any tableau slot still holding this card, so the slot is assigned only
		// after it runs.
		this.MovedCard(Globals.admin.board.arrayTableauSlots[listIndex].trans.localPosition, null);
		Globals.admin.board.arrayTableauCards[listIndex] = this;
	}
	
	public void DoMoveToFoundation(int listIndex)
	{
		//Don't add points for foundation until parent card has been flipped (if it exists), if it doesn't then allow scoring
		bool waitFlip = (Globals.admin.board.currentScoring != Globals.SCORING_VEGAS && this.cardParent != null && !this.cardParent.opened);
		// 10 points in standard scoring or 5 in Vegas. Moving from one foundation to another
		// scores nothing.
		int scoreChange = (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? 5 : 10;
		if (IsCardInAnyFoundationList()) { scoreChange = 0; }
		
		Globals.admin.board.IncreaseScore(scoreChange);
		Globals.admin.board.undoSystem.AddCardUndo(this, scoreChange + (waitFlip ? 5 : 0));
		
		this.MovedCard(Globals.admin.board.arrayFoundationSlots[listIndex].trans.localPosition, null);
		// MovedCard has already removed the card from every foundation, so it appears in exactly
		// one after this Add.
		Globals.admin.board.foundations[listIndex].Add(this);
	}
	
	public void DoMoveToCard(Card dropCard)
	{
		//Don't add points for card until parent card has been flipped (if it exists), if it doesn't then allow scoring
		bool waitFlip = (Globals.admin.board.currentScoring != Globals.SCORING_VEGAS && dropCard.cardParent != null && !dropCard.cardParent.opened);
		int scoreChange = 0;
		if (dropCard.IsCardInStockList()) 
		{ 
			scoreChange = (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? 0 : 5;
			Globals.admin.board.IncreaseScore(scoreChange); 
		}
		if (dropCard.IsCardInAnyFoundationList()) 
		{ 
			// Taking a card back off a foundation costs 15 points in standard scoring, or 5 in
			// Vegas.
			scoreChange = (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? -5 : -15; 
			Globals.admin.board.IncreaseScore(scoreChange); 
		}
		
		Globals.admin.board.undoSystem.AddCardUndo(dropCard, scoreChange + (waitFlip ? 5 : 0));
		
		// Places the moved card one offset below the receiving card. The offset comes from
		// GetCardOffsetY for the receiving card.
		dropCard.MovedCard(this.trans.localPosition-new Vector3(0.0f, Globals.admin.board.GetCardOffsetY(this), 0.0f), this);
		// Must follow MovedCard, which clears the moved card's old parent link. Linking first
		// would be undone.
		this.SetChildCard(dropCard);
	}
	
	/// <summary>
	/// Missing colliders are skipped. A null list toggles only this card.
	/// </summary>
	public void SetCollider(bool state, List<Card> listChildren)
	{
		if (this.boxCollider != null) { this.boxCollider.enabled = state; }
		
		if (listChildren != null)
		{
			for (int i=0;i<listChildren.Count;i++)
			{
				Card childCard = listChildren[i];
				if (childCard != null && childCard.boxCollider != null) { childCard.boxCollider.enabled = state; }
			}
		}
	}
	
	/// <summary>
	/// Order matters. SetParentOpened and FlyCard both read cardParent before the link is cut.
	/// FlyCard uses it to find the old column's root, whose colliders it turns off for the flight.
	/// </summary>
	public void MovedCard(Vector3 newPos, Card newParentCard)
	{
		this.CheckRemoveFromStock();
		this.CheckRemoveFromTableauSlot();
		this.CheckRemoveFromFoundationSlot();
		this.SetParentOpened();
		
		this.FlyCard(newPos, newParentCard, false, false, false);
		this.currentPosition = newPos;
		// Detaches from the old parent, which becomes the new end of its column.
		if (this.cardParent != null) { this.cardParent.cardChild = null; }
		this.cardParent = null;
		
		Globals.admin.board.IncreaseMoves();
	}
	
	/// <summary>
	/// Places the card without animation and lays out its chain under it.
	/// </summary>
	public void SetCardPosition(Vector3 newPos)
	{
		this.trans.localPosition = newPos;
		this.currentPosition = this.trans.localPosition;
		this.PositionChildCards(true);
	}
	
	public void StartDealAnimation(Vector3 toPos, float delayTime, bool isLastCard)
	{
		this.StartCoroutine(this.ThreadStartDealAnimation(toPos, delayTime, isLastCard));
	}
	
	/// <summary>
	/// Waits its turn in the deal, then takes the newest depth and refreshes sprites before flying.
	/// The deal flight skips child handling.
	/// </summary>
	private IEnumerator ThreadStartDealAnimation(Vector3 toPos, float delayTime, bool isLastCard)
	{
		yield return new WaitForSeconds(delayTime);
		this.SetNextZ();
		this.Setup();

		this.FlyCard(toPos, null, false, false, true);

		if (isLastCard)
		{
			// 0.37 s is just longer than TIME_FLY (0.35 s), so the last card has landed before
			// dealing ends. An orientation change put off during the deal is applied then.
			yield return new WaitForSeconds(0.37f);
			Globals.admin.board.isDealing = false;
			if (Globals.admin.board.isDealingOrientationChange)
			{
				Globals.admin.board.isDealingOrientationChange = false;
				Globals.admin.board.OnOrientationChanged();
			}
		}
	}
	
	public void StartFinishedAnimation(float delayTime, bool isLastCard)
	{
		this.StartCoroutine(this.ThreadStartFinishedAnimation(delayTime, isLastCard));
	}
	
	/// <summary>
	/// Waits 0.75 s plus this card's stagger. The card then spins once while following a curved
	/// path through two board points to the stock deck. Left-handed mode swaps the two points.
	/// </summary>
	private IEnumerator ThreadStartFinishedAnimation(float delayTime, bool isLastCard)
	{
		//Delay before starting animation
		yield return new WaitForSeconds(0.75f);
		yield return new WaitForSeconds(delayTime);
		
		//Animation
		float animTime = 2.0f;
		this.trans.DOLocalRotate(new Vector3(0.0f,0.0f,360.0f), animTime, RotateMode.LocalAxisAdd);
		Transform point1 = (Globals.options.useLeftHanded) ? Globals.admin.board.transformFinishedPoint2 : Globals.admin.board.transformFinishedPoint1;
		Transform point2 = (Globals.options.useLeftHanded) ? Globals.admin.board.transformFinishedPoint1 : Globals.admin.board.transformFinishedPoint2;
		Vector3[] path=new Vector3[4];
		path[0] = this.trans.position;
		// The path keeps the card's current z so only x and y are animated.
		path[1] = new Vector3(point1.position.x, point1.position.y, this.trans.position.z);
		path[2] = new Vector3(point2.position.x, point2.position.y, this.trans.position.z);
		path[3] = new Vector3(Globals.admin.board.stock.transformDeck.position.x, Globals.admin.board.stock.transformDeck.position.y, this.trans.position.z);
		this.SetNextZ();
		this.trans.DOPath(path, animTime, PathType.CatmullRom, PathMode.Sidescroller2D, 10).SetEase(Ease.InCubic);
		// After the 2 s path plus a small margin, the card is turned face-down with no flip
		// animation. The last card ends the game.
		yield return new WaitForSeconds(animTime+0.02f);
		Globals.admin.PlaySoundClip(Globals.admin.soundCore.SoundMove, false);
		this.opened = false;
		this.Setup();
		
		if (isLastCard) { Globals.admin.board.FinishedGame(); }
	}
	
	public void StartAutocompleteCard(int index, float delayTime)
	{
		this.StartCoroutine(this.ThreadAutocompleteCard(index, delayTime));
	}

	/// <summary>
	/// Stagger delay, then the card takes the newest depth and goes through the normal foundation
	/// move, scoring and undo included.
	/// </summary>
	private IEnumerator ThreadAutocompleteCard(int index, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		this.SetNextZ();
		this.DoMoveToFoundation(index);
	}
	
	/// <summary>
	/// Sets the board-wide isCardFlying flag, which blocks clicks until FlyCardFinished clears it.
	/// The optional flags select the post-flight behaviour.
	/// </summary>
	public void FlyCard(Vector3 toPosition, Card newParentCard, bool isHint, bool isAutocomplete, bool isDeal, float flyTime = TIME_FLY, float delayTime = 0.0f, bool isStock = false)
	{
		if ( !isStock )
		{
			Globals.admin.PlaySoundClip( Globals.admin.soundCore.SoundMove, false );
		}

		// Keeps the current depth so the tween changes only x and y.
		toPosition.z = this.trans.localPosition.z;
		tweenerFly = this.trans.DOLocalMove(toPosition, flyTime).SetDelay(delayTime).SetEase(Ease.InOutCubic).OnComplete(()=> { this.FlyCardFinished(isHint, isAutocomplete, isDeal, isStock); });
		
		Globals.admin.board.isCardFlying = true;
		this.isFlying = true;
		
		// Tells a pending OnEndDrag that the card has already been handled, and releases the
		// board's dragging slot.
		this.didHandleDropCard = true;
		Globals.admin.board.draggingCard = null;

		if (!isAutocomplete && !isDeal)
		{
			// Children fly in parallel, each (i+1) offsets below the target. Deal and autocomplete
			// flights move the card alone.
			float childOffsetY = Globals.admin.board.GetCardOffsetY(newParentCard);
			List<Card> listChildren = this.GetAllChildren();
			if (listChildren != null)
			{
				for (int i=0;i<listChildren.Count;i++)
				{
					if (listChildren[i] != null) 
					{ 
						Vector3 toChildPosition = toPosition;
						toChildPosition.y -= (i+1)*childOffsetY;
						toChildPosition.z = listChildren[i].trans.localPosition.z;
						
						listChildren[i].tweenerFly = listChildren[i].trans.DOLocalMove(toChildPosition, flyTime).SetEase(Ease.InOutCubic);
						listChildren[i].isFlying = true;
					}
				}
			}
		}
		
		// Turns off colliders for the card's current column from its root and for the destination
		// column, so neither reacts during the flight.
		this.cardFlyingFirst = this.FindFirstParentCard(this);
		if (this.cardFlyingFirst != null)
		{
			this.listFlyingSet = this.cardFlyingFirst.GetAllChildren();
			this.cardFlyingFirst.SetCollider(false, this.listFlyingSet);
		}
		if (newParentCard != null)
		{
			this.cardToFlyingFirst = this.FindFirstParentCard(newParentCard);
			if (this.cardToFlyingFirst != null)
			{
				this.listToFlyingSet = this.cardToFlyingFirst.GetAllChildren();
				this.cardToFlyingFirst.SetCollider(false, this.listToFlyingSet);
			}
		}
	}
	
	/// <summary>
	/// Runs only from the main card's tween. Any child tweens still running are forced to their end
	/// before the chain is re-laid.
	/// </summary>
	private void FlyCardFinished(bool isHint, bool isAutocomplete, bool isDeal, bool isStock)
	{
		this.tweenerFly = null;
		this.isFlying = false;
		Globals.admin.board.isCardFlying = false;

		if (!isAutocomplete && !isDeal)
		{
			List<Card> listChildren = this.GetAllChildren();
			if (listChildren != null)
			{
				for (int i = 0; i < listChildren.Count; i++)
				{
					if (listChildren[i] != null) 
					{ 
						if (listChildren[i].tweenerFly != null) { listChildren[i].tweenerFly.Complete(); }
						listChildren[i].tweenerFly = null;
						
						listChildren[i].isFlying = false;
					}
				}
			}
		}
		
		this.currentPosition = this.trans.localPosition;
		// Re-lays children at the final position without changing the card's own depth.
		if (!isDeal) { this.PositionChildCards(false); }
		
		if (this.cardFlyingFirst != null) { this.cardFlyingFirst.SetCollider(true, this.listFlyingSet); }
		if (this.cardToFlyingFirst != null) { this.cardToFlyingFirst.SetCollider(true, this.listToFlyingSet); }
		this.cardFlyingFirst = null;
		this.listFlyingSet = null;
		this.cardToFlyingFirst = null;
		this.listToFlyingSet = null;
		
		// Game-flow checks run only after player or hint moves during play: rebuild or advance
		// hints, show the autocomplete button once all cards are open, and detect a win.
		if (!isAutocomplete && !isDeal && Globals.admin.board.boardState == Board.BOARD_STATE.PLAYING)
		{
			// Stock flights skip the tableau column size check.
			if (!isStock) { Globals.admin.board.CheckTableauColumnSize(); }
			
			if (isHint)
			{
				Globals.admin.board.hintSystem.FinishedCardFlying();
			}
			else
			{
				Globals.admin.board.hintSystem.GenerateHintList();
			}
			if (!Globals.admin.board.isAutocompleting)
			{
				Globals.admin.goButtonAutoComplete.SetActive(Globals.admin.board.CheckIfallCardsAreOpened());
			}
			if (Globals.admin.board.IsGameFinished())
			{
				Globals.admin.goButtonAutoComplete.SetActive(false);
				
				Globals.admin.board.boardState = Board.BOARD_STATE.COMPLETED;
				if (Globals.options.showFinishAnimation)
				{
					Globals.admin.board.StartFinishedAnimation();
				}
				else
				{
					Globals.admin.board.FinishedGame();
				}
			}
		}
	}
	
	/// <summary>
	/// A card whose collider is off, such as one in flight, is not sent back. It then waits one fly
	/// time before hiding.
	/// </summary>
	public void MoveToStock()
	{
		if (!this.boxCollider.enabled) { return; }
		this.StartCoroutine(this.ThreadMoveToStock());
	}
	
	private IEnumerator ThreadMoveToStock()
	{
		yield return new WaitForSeconds(Card.TIME_FLY);
		
		this.SetCollider(false, null);
		this.spriteCard.gameObject.SetActive(false);
		this.spriteBack.gameObject.SetActive(false);
		this.spriteCard.transK.localScale = Vector3.one;
		this.spriteBack.transK.localScale = Vector3.one;
		// Both faces are hidden and the card sits at the deck.
		this.trans.localPosition = Globals.admin.board.stock.transformDeck.localPosition;
	}
	
	public void MoveFlyToStock()
	{
		if (!this.boxCollider.enabled) { return; }
		this.StartCoroutine(this.ThreadMoveFlyToStock());
	}
	
	/// <summary>
	/// Unlike MoveToStock, this animates the card to the deck and leaves the back showing.
	/// </summary>
	private IEnumerator ThreadMoveFlyToStock()
	{
		this.SetNextZ();
		Vector3 toPos = Globals.admin.board.stock.transformDeck.localPosition;
		toPos.z = this.trans.localPosition.z;
		this.tweenerFly = this.trans.DOLocalMove(toPos, Card.TIME_FLY).SetEase(Ease.InOutCubic);

		// Waits a little longer than the 0.35 s tween before snapping and hiding, then rebuilds
		// hints for the new stock state.
		yield return new WaitForSeconds(0.37f);
		
		this.SetCollider(false, null);
		this.spriteCard.gameObject.SetActive(false);
		this.spriteBack.gameObject.SetActive(true);
		this.spriteCard.transK.localScale = Vector3.one;
		this.spriteBack.transK.localScale = Vector3.one;
		this.trans.localPosition = Globals.admin.board.stock.transformDeck.localPosition;
		this.SetNextZ();
		Globals.admin.board.hintSystem.GenerateHintList();
	}
	
	public bool IsCardInStockList()
	{
		if (Globals.admin.board.stock != null)
		{
			return (Globals.admin.board.stock.listCards.Contains(this));
		}
		return false;
	}
	
	/// <summary>
	/// Only the card at the stock's current index counts, so other stock cards cannot be dragged or
	/// dropped.
	/// </summary>
	public bool IsCardCurrentStockCard()
	{
		if (!this.IsCardInStockList()) { return false; }
		int stockCardIndex = Globals.admin.board.stock.listCards.IndexOf(this);
		
		return (Globals.admin.board.stock.index == stockCardIndex);
	}

	/// <summary>
	/// Returns the index of the foundation whose top card is this one, or -1. GetUpperBound(0)+1 is
	/// the array length.
	/// </summary>
	public int IsCardInTopFoundationList()
	{
		if (Globals.admin.board.foundations != null)
		{
			for (int i=0;i<Globals.admin.board.foundations.GetUpperBound(0)+1;i++)
			{
				List<Card> listFoundation = Globals.admin.board.foundations[i];
				if (listFoundation.Count > 0 && listFoundation[listFoundation.Count-1] == this) { return i; }
			}
		}
		
		return -1;
	}
	
	public bool IsCardInAnyFoundationList()
	{
		if (Globals.admin.board.foundations != null)
		{
			for (int i=0;i<Globals.admin.board.foundations.GetUpperBound(0)+1;i++)
			{
				List<Card> listFoundation = Globals.admin.board.foundations[i];
				if (listFoundation.Contains(this)) { return true; }
			}
		}
		
		return false;
	}

	/// <summary>
	/// MovedCardFromStock is told so the stock can update after the removal, and the card takes the
	/// newest depth.
	/// </summary>
	public void CheckRemoveFromStock()
	{
		if (Globals.admin.board.stock != null && Globals.admin.board.stock.listCards.Contains(this))
		{
			Globals.admin.board.stock.listCards.Remove(this);
			Globals.admin.board.stock.MovedCardFromStock();
			this.SetNextZ();
		}
	}
	
	/// <summary>
	/// Clears every tableau slot that refers to this card, not just the first match.
	/// </summary>
	public void CheckRemoveFromTableauSlot()
	{
		if (Globals.admin.board.arrayTableauCards != null)
		{
			for (int i=0;i<Globals.admin.board.arrayTableauCards.GetUpperBound(0)+1;i++)
			{
				if (Globals.admin.board.arrayTableauCards[i] == this) 
				{ 
					Globals.admin.board.arrayTableauCards[i] = null; 
				}
			}
		}
	}
	
	public void CheckRemoveFromFoundationSlot()
	{
		if (Globals.admin.board.foundations != null)
		{
			for (int i=0;i<Globals.admin.board.foundations.GetUpperBound(0)+1;i++)
			{
				Globals.admin.board.foundations[i].Remove(this);
			}
		}
	}
	
	public bool IsCardTopTableauSlot()
	{
		if (Globals.admin.board.arrayTableauCards != null)
		{
			for (int i=0;i<Globals.admin.board.arrayTableauCards.GetUpperBound(0)+1;i++)
			{
				if (Globals.admin.board.arrayTableauCards[i] == this) { return true; }
			}
		}
	
		return false;
	}
	
	/// <summary>
	/// Example: the 4 of hearts is accepted on the 3 of hearts, but not on the 3 of diamonds or the
	/// 2 of hearts.
	/// </summary>
	public bool CanFoundationCardBeMovedHere(Card dropCard)
	{
		if (dropCard.cardSuit != this.cardSuit) { return false; }
		if (dropCard.cardNumber != this.cardNumber + 1) { return false; }

		return true;
	}
	
	/// <summary>
	/// Opposite colour and one rank lower. Example: the 6 of spades goes on the 7 of hearts, but
	/// the 6 of clubs is refused on the 7 of spades.
	/// </summary>
	public bool CanCardBeMovedHere(Card dropCard)
	{
		if (dropCard.cardSuit == Card.CARD_SUIT.CLUBS || dropCard.cardSuit == Card.CARD_SUIT.SPADES) 
		{ 
			if (this.cardSuit == Card.CARD_SUIT.CLUBS || this.cardSuit == Card.CARD_SUIT.SPADES) { return false; } 
		}
		if (dropCard.cardSuit == Card.CARD_SUIT.DIAMONDS || dropCard.cardSuit == Card.CARD_SUIT.HEARTS) 
		{ 
			if (this.cardSuit == Card.CARD_SUIT.DIAMONDS || this.cardSuit == Card.CARD_SUIT.HEARTS) { return false; } 
		}
		
		if (dropCard.cardNumber != this.cardNumber - 1) { return false; }
		
		return true;
	}
	
	/// <summary>
	/// Turns up a face-down parent exposed by this move, +5 points in standard scoring and 0 in
	/// Vegas. The DoMoveTo methods add these points to their undo entries as waitFlip.
	/// </summary>
	public void SetParentOpened()
	{
		if (this.cardParent != null && !this.cardParent.opened) 
		{
			//Score Change (Parent Card)
			Globals.admin.PlaySoundClip(Globals.admin.soundCore.SoundFlip, false);
			this.cardParent.StartOpenAnimation();
			int scoreChange = (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? 0 : 5;
			Globals.admin.board.IncreaseScore(scoreChange);
		}
	}
	
	public void SetClosed()
	{
		if (this.opened) { this.StartCloseAnimation(); }
	}
	
	/// <summary>
	/// Two-phase flip: the back narrows to zero width over TIME_FLIP, then the face widens back
	/// after the same delay. opened stays false until the face has fully widened.
	/// </summary>
	public void StartOpenAnimation()
	{
		this.spriteCard.gameObject.SetActive(true);
		this.spriteCard.transK.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		this.spriteCard.transK.DOScaleX(1.0f, Card.TIME_FLIP).SetDelay(Card.TIME_FLIP).OnComplete(this.StartOpenAnimationComplete);
		this.spriteBack.gameObject.SetActive(true);
		this.spriteBack.transK.localScale = Vector3.one;
		this.spriteBack.transK.DOScaleX(0.0f, Card.TIME_FLIP);
	}
	
	private void StartOpenAnimationComplete()
	{
		this.opened = true;
		this.spriteCard.gameObject.SetActive(this.opened);
		this.spriteBack.gameObject.SetActive(!this.opened);
	}
	
	/// <summary>
	/// Mirror of the open flip: the face narrows first, then the back widens. opened turns false
	/// only at the end.
	/// </summary>
	public void StartCloseAnimation()
	{
		this.spriteCard.gameObject.SetActive(true);
		this.spriteCard.transK.localScale = Vector3.one;
		this.spriteCard.transK.DOScaleX(0.0f, Card.TIME_FLIP);
		this.spriteBack.gameObject.SetActive(true);
		this.spriteBack.transK.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		this.spriteBack.transK.DOScaleX(1.0f, Card.TIME_FLIP).SetDelay(Card.TIME_FLIP).OnComplete(this.StartCloseAnimationComplete);
	}
	
	private void StartCloseAnimationComplete()
	{
		this.opened = false;
		this.spriteCard.gameObject.SetActive(this.opened);
		this.spriteBack.gameObject.SetActive(!this.opened);
	}
	
	public void SetChildCard(Card child)
	{
		this.cardChild = child;
		child.cardParent = this;
	}
	
	/// <summary>
	/// Takes the next value of a board-wide depth counter, so each call puts this card beyond every
	/// earlier one.
	/// </summary>
	public void SetNextZ()
	{
		Globals.admin.board.cardZ -= Board.ADJUST_Z;
		this.trans.SetZ(Board.Z_START+Globals.admin.board.cardZ);
	}
	
	/// <summary>
	/// Lays out the chain top-down. Each child's offset is added to a running total, so child i
	/// sits the sum of i+1 offsets below this card. An open card right under a closed parent uses
	/// the closed offset.
	/// </summary>
	public void PositionChildCards(bool adjustZ)
	{
		if (adjustZ) { this.SetNextZ(); }
		
		List<Card> listChildren = this.GetAllChildren();
		if (listChildren != null)
		{
			float offsetY = 0.0f;
			for (int i = 0; i < listChildren.Count; i++)
			{
				Card childCard = listChildren[i];
				if (childCard != null)
				{
					float childOffsetY = (childCard.opened && childCard.cardParent != null && !childCard.cardParent.opened) ? Board.CARD_OFFSET_CLOSED_Y : Globals.admin.board.GetCardOffsetY(childCard); 
					offsetY += childOffsetY;
					childCard.trans.localPosition = new Vector3(this.trans.localPosition.x, this.trans.localPosition.y-offsetY, 0.0f);
					childCard.currentPosition = childCard.trans.localPosition;
					// The z of 0 set above is replaced here, so each child gets a fresh depth in
					// chain order.
					childCard.SetNextZ();
				}
			}
		}
	}
	
	/// <summary>
	/// Finds the column this card belongs to by comparing the chain's root card with each tableau
	/// slot. Returns -1 when the root is in no slot.
	/// </summary>
	public int GetCardTableauSlotIndex()
	{
		Card firstParentCard = this.FindFirstParentCard(this);
		if (firstParentCard != null && Globals.admin.board.arrayTableauCards != null)
		{
			for (int i=0;i<Globals.admin.board.arrayTableauCards.GetUpperBound(0)+1;i++)
			{
				if (Globals.admin.board.arrayTableauCards[i] == firstParentCard) { return i; }
			}
		}
	
		return -1;
	}

	/// <summary>
	/// Height of the chain including this card. Example: two closed cards and three open ones give
	/// 2*CARD_OFFSET_CLOSED_Y + 3*CARD_OFFSET_Y.
	/// </summary>
	public float GetAllChildrenSize()
	{
		List<Card> listChildren = this.GetAllChildren();
		listChildren.Insert(0,this);
		
		float currentHeight = 0.0f;
		for (int i=0;i<listChildren.Count;i++)
		{
			if (listChildren[i] != null) 
			{ 
				currentHeight += listChildren[i].opened ? Board.CARD_OFFSET_Y : Board.CARD_OFFSET_CLOSED_Y; 
			}
		}
		
		return currentHeight;
	}

	/// <summary>
	/// Cards below this one, nearest first, not including this card. The list is empty, never null,
	/// when there is no child.
	/// </summary>
	public List<Card> GetAllChildren()
	{
		List<Card> childCards = new List<Card>();
		this.GetAllChildrenRecursively(childCards, this.cardChild);
		return childCards;
	}

	private void GetAllChildrenRecursively(List<Card> listChildren, Card card)
	{
		if (card != null && listChildren != null)
		{
			listChildren.Add(card);
			GetAllChildrenRecursively(listChildren, card.cardChild);
		}
	}
	
	public Card FindFirstOpenedCard(Card sourceCard)
	{
		return FindFirstOpenedCardRecursively(sourceCard);
	}

	/// <summary>
	/// Returns checkCard itself if it is face-up, otherwise walks down the chain. Null if nothing
	/// below is face-up.
	/// </summary>
	private Card FindFirstOpenedCardRecursively(Card checkCard)
	{
		if (checkCard == null) { return null; }
		if (checkCard.opened) { return checkCard; }
		return FindFirstOpenedCardRecursively(checkCard.cardChild);
	}

	public Card FindLastChildCard()
	{
		return this.FindLastChildCardRecursively(this);
	}

	/// <summary>
	/// Follows cardChild to the end, so a card with no child returns itself.
	/// </summary>
	private Card FindLastChildCardRecursively(Card checkCard)
	{
		if (checkCard == null) { return null; }
		if (checkCard.cardChild == null) { return checkCard; }
		return FindLastChildCardRecursively(checkCard.cardChild);
	}

	public Card FindFirstParentCard(Card sourceCard)
	{
		return FindFirstParentCardRecursively(sourceCard);
	}

	/// <summary>
	/// Follows cardParent to the root card of the column.
	/// </summary>
	private Card FindFirstParentCardRecursively(Card checkCard)
	{
		if (checkCard == null) { return null; }
		if (checkCard.cardParent == null) { return checkCard; }
		return FindFirstParentCardRecursively(checkCard.cardParent);
	}
}
