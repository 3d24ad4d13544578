/*
 * Finds and shows solitaire move hints. GenerateHintList rebuilds the target list: top foundation
 * cards or empty foundations, the last open card of each tableau column, and empty tableau slots.
 * It then tests tableau cards, non-ace foundation tops and the current stock card against those
 * targets through CheckCardHint, which adds scored hints, and sorts the list highest first.
 * ShowHint queues up to four visible hints, and ShowNextHint flies each source card toward its
 * target over a darkened backdrop. FinishedCardFlying restores the card and advances the queue; an
 * empty queue fades the backdrop out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HintSystem {
	public enum HINT_TYPE {
		NONE,
		CARD,
		STOCK
	}

	public enum HINT_TARGET_TYPE {
		NONE,
		CARD,
		FOUNDATION,
		TABLEAU
	}

	/// <summary>
	/// ShowHint treats a list whose scores are all at or below this value as low-value and shuffles
	/// it instead of keeping score order.
	/// </summary>
	public const int SCORE_LOW = 5;
	/// <summary>
	/// Most hints queued per ShowHint call.
	/// </summary>
	public const int NUM_SHOW_HINTS = 4;
	/// <summary>
	/// Flight time of a hinted card; the stock hint waits this long plus 0.02 seconds before
	/// advancing.
	/// </summary>
	public const float TIME_HINT_FLY = 1.0f;
	public const float TIME_BLACK_FADE = 0.25f;
	public static Color COLOR_HINT_BLACK_SHOW = new Color(0.0f, 0.0f, 0.0f, 0.45f);
	public static Color COLOR_HINT_BLACK_HIDE = new Color(0.0f, 0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Rebuilt and score-sorted by GenerateHintList; ShowHint may reorder it randomly.
	/// </summary>
	public List<HintItem> listHints = new List<HintItem>();
	/// <summary>
	/// Queue of hints waiting to be shown, consumed from the front by ShowNextHint.
	/// </summary>
	private List<HintItem> listShowingHints = new List<HintItem>();
	/// <summary>
	/// Possible destinations, rebuilt at the start of each GenerateHintList.
	/// </summary>
	private List<HintTarget> listHintTargets = new List<HintTarget>();
	/// <summary>
	/// Non-null while a hint is animating; ShowHint returns early until FinishedCardFlying clears
	/// it.
	/// </summary>
	private HintItem currentShowingHint;
	/// <summary>
	/// True while the dark backdrop is shown or fading in, so consecutive hints don't restart the
	/// fade.
	/// </summary>
	private bool fadedToBlack;
	/// <summary>
	/// Running fade-out tween, kept so a new hint can complete it first.
	/// </summary>
	private Tweener tweenFadeOutBlack;

	//-----------------------------------------------------------------------------------------------------
	public void AddHint(HINT_TYPE hintType, HINT_TARGET_TYPE hintTargetType, Card cardSource, Card cardTarget, int index, int hintScore, bool showHint) {
		// index is the foundation or tableau slot number for slot targets, and -1 otherwise.
		HintItem hi = new HintItem();
		hi.hintType = hintType;
		hi.hintTargetType = hintTargetType;
		hi.cardSource = cardSource;
		hi.cardTarget = cardTarget;
		hi.index = index;
		hi.hintScore = hintScore;
		hi.showHint = showHint;
		listHints.Add(hi);
	}

	//-----------------------------------------------------------------------------------------------------
	public void AddHintTarget(HINT_TARGET_TYPE hintTargetType, Card cardTarget, int indexTarget) {
		HintTarget ht = new HintTarget();
		ht.hintTargetType = hintTargetType;
		ht.cardTarget = cardTarget;
		ht.indexTarget = indexTarget;
		listHintTargets.Add(ht);
	}

	//-----------------------------------------------------------------------------------------------------
	public void GenerateHintList() {
		// Stock moves are checked first because CheckCardHint hides score-5 hints when the stock
		// holds a playable card.
		listHints.Clear();
		GenerateHintTargetList();
		bool hasStockCardMoves = CheckHasStockCardMoves();
		for(int i=0; i<Board.NUM_TABLEAU_SLOTS; i++) {
			GenerateHintListCheckTableau(i, hasStockCardMoves);
		}
		// Non-ace foundation tops are checked as foundation cards with tweakScore -1, so only the
		// move onto a tableau card can apply, scored 4.
		for(int i=0; i<=Globals.admin.board.foundations.GetUpperBound(0); i++) {
			List<Card> l = Globals.admin.board.foundations[i];
			if (l != null && l.Count > 0) {
				Card c = l[l.Count - 1];
				if (c != null && c.opened && c.cardNumber != Card.CARD_NUMBER_ACE) {
					CheckCardHint(c, true, hasStockCardMoves, false, -1);
				}
			}
		}

		// Only the stock card at the current index is tested here; its hints get tweakScore -1.
		if (Globals.admin.board.stock.index >= 0 && Globals.admin.board.stock.index < Globals.admin.board.stock.listCards.Count) {
			CheckCardHint(Globals.admin.board.stock.listCards[Globals.admin.board.stock.index], false, hasStockCardMoves, false, -1);
		}

		// A stock hint, scored 0, is offered only when no visible hint exists and a stock card
		// could play.
		if (CountNumShowHints() == 0 && Globals.admin.board.stock.listCards.Count != 0 && hasStockCardMoves) {
			AddHint(HINT_TYPE.STOCK, HINT_TARGET_TYPE.NONE, null, null, -1, 0, true);
		}

		// Descending score, so ace-to-foundation moves (30 plus tweak) come first.
		listHints.Sort((x, y) => y.hintScore.CompareTo(x.hintScore));
		// Dimmed to alpha 0.25 only when the list is empty; hidden score-5 hints still keep the
		// button lit.
		Globals.admin.gameMenuBehaviour.SpriteButtonHint.color = new Color(1.0f, 1.0f, 1.0f, listHints.Count == 0 ? 0.25f : 1.0f);
	}

	//-----------------------------------------------------------------------------------------------------
	public HintItem FindFirstCardHintItem(Card checkCard) {
		// Returns the first hint whose source is the card, or null; right after GenerateHintList
		// that is its highest-scored one.
		for(int i=0; i<listHints.Count; i++) {
			HintItem hi = listHints[i];
			if (hi != null && hi.cardSource == checkCard) {
				return hi;
			}
		}
		return null;
	}

	//-----------------------------------------------------------------------------------------------------
	private int CountNumShowHints() {
		int numShowHints = 0;
		for(int i=0; i<listHints.Count; i++) {
			HintItem hi = listHints[i];
			if (hi != null && hi.showHint) {
				numShowHints++;
			}
		}
		return numShowHints;
	}

	//-----------------------------------------------------------------------------------------------------
	private void GenerateHintTargetList() {
		listHintTargets.Clear();

		// Add the 4 foundation targets
		for(int i=0; i<=Globals.admin.board.foundations.GetUpperBound(0); i++) {
			List<Card> l = Globals.admin.board.foundations[i];
			// An empty foundation gives a slot target with no card; a non-empty one offers its top
			// card only if that card is face up.
			if (l != null) {
				if (l.Count > 0) {
					Card c = l[l.Count - 1];
					if (c != null && c.opened) {
						AddHintTarget(HINT_TARGET_TYPE.FOUNDATION, c, i);
					}
				} else {
					// Add the foundation slot
					AddHintTarget(HINT_TARGET_TYPE.FOUNDATION, null, i);
				}
			}
		}

		// Add the 7 tableau targets
		for(int i=0; i<Board.NUM_TABLEAU_SLOTS; i++) {
			// A filled column offers its last fanned card if face up; an empty column offers the
			// slot itself.
			Card c = Globals.admin.board.arrayTableauCards[i];
			if (c != null) {
				// Get the card fanning down
				Card lastChild = c.FindLastChildCard();
				if (lastChild != null && lastChild.opened) {
					AddHintTarget(HINT_TARGET_TYPE.CARD, lastChild, -1);
				}
			} else {
				AddHintTarget(HINT_TARGET_TYPE.TABLEAU, null, i);
			}
		}
	}

	//-----------------------------------------------------------------------------------------------------
	private void GenerateHintListCheckTableau(int index, bool hasStockCardMoves) {
		// -1 marks no column, so nothing is checked.
		if (index == -1) {
			return;
		}

		Card c = Globals.admin.board.arrayTableauCards[index];
		if (c != null) {

			// The column's root card plus all its children, so face-down cards are passed too;
			// CheckCardHint ignores those that aren't opened.
			List<Card> l = c.GetAllChildren();
			l.Insert(0, c);

			for(int i=0; i<l.Count; i++) {
				CheckCardHint(l[i], false, hasStockCardMoves, false, 0);
			}
		}
	}

	//-----------------------------------------------------------------------------------------------------
	private bool CheckHasStockCardMoves() {
		// Reports whether any stock card could play; only consulted when CanResetStock(false)
		// holds. onlyCheck is true, so no hints are added.
		if (Globals.admin.board.stock.CanResetStock(false)) {
			if (!Globals.options.useDraw3) {
				for(int i=0; i<Globals.admin.board.stock.listCards.Count; i++) {
					if (CheckCardHint(Globals.admin.board.stock.listCards[i], false, false, true, 0)) {
						return true;
					}
				}
			} else {
				// In draw-3 only every third card is reachable. Steps back by 3 from the current
				// index and ends once at 0; e.g. index 7 checks 7, 4, 1, 0.
				bool reachedFirstCard = false;
				int index = Globals.admin.board.stock.index;
				while (index >= 0) {
					if (index >= 0 && index < Globals.admin.board.stock.listCards.Count) {
						if (CheckCardHint(Globals.admin.board.stock.listCards[index], false, false, true, 0)) {
							return true;
						}
					}
					if (reachedFirstCard) {
						break;
					}
					index -= 3;
					if (index < 0) {
						index = 0;
						reachedFirstCard = true;
					}
				}

				reachedFirstCard = false;
				// Then the same stepping from the last group start; e.g. 10 cards check 7, 4, 1,
				// 0. With 2 cards, index 0 is checked twice.
				index = Mathf.Max(Globals.admin.board.stock.listCards.Count - 3, 0);
				while (index >= 0) {
					if (index >= 0 && index < Globals.admin.board.stock.listCards.Count) {
						if (CheckCardHint(Globals.admin.board.stock.listCards[index], false, false, true, 0)) {
							return true;
						}
					}
					if (reachedFirstCard) {
						break;
					}
					index -= 3;
					if (index < 0) {
						index = 0;
						reachedFirstCard = true;
					}
				}
			}
		}
		return false;
	}

	//-----------------------------------------------------------------------------------------------------
	private bool CheckCardHint(Card c, bool isFoundationCard, bool hasStockCardMoves, bool onlyCheck, int tweakScore) {
		/*
		* 1. Target of ace or table slot
		* 2. Target of foundation and empty source card or foundation
		* 3. Target with card on tableau from face down
		* 4. Target with card on tableau from foundation
		* 5. Target with card on tableau from card on tableau
		*/
		bool hasMove = false;
		// Face-down and null cards never yield a move. Ace-to-empty-foundation and
		// king-to-empty-column return at once, leaving later targets unchecked; other matches set
		// hasMove and continue, so one card may get several hints.
		if (c != null && c.opened) {
			for(int i=0; i<listHintTargets.Count; i++) {
				HintTarget ht = listHintTargets[i];
				if (ht != null) {
					if (!isFoundationCard && ht.hintTargetType == HINT_TARGET_TYPE.FOUNDATION && ht.cardTarget == null && ht.indexTarget != -1 && c.cardNumber == Card.CARD_NUMBER_ACE) {
						if (!onlyCheck) {
							AddHint(HINT_TYPE.CARD, HINT_TARGET_TYPE.FOUNDATION, c, null, ht.indexTarget, 30 + tweakScore, true);
						}
						return true;
					}
					if (!isFoundationCard && ht.hintTargetType == HINT_TARGET_TYPE.FOUNDATION && ht.cardTarget != null && c.cardChild == null && ht.indexTarget != -1 && ht.cardTarget.CanFoundationCardBeMovedHere(c)) {
						if (!onlyCheck) {
							AddHint(HINT_TYPE.CARD, HINT_TARGET_TYPE.FOUNDATION, c, null, ht.indexTarget, 25 + tweakScore, true);
						}
						hasMove = true;
					}
					if (!isFoundationCard && ht.hintTargetType == HINT_TARGET_TYPE.CARD && ht.cardTarget != null && c.cardParent != null && !c.cardParent.opened && ht.cardTarget.CanCardBeMovedHere(c)) {
						if (!onlyCheck) {
							AddHint(HINT_TYPE.CARD, HINT_TARGET_TYPE.CARD, c, ht.cardTarget, -1, 20 + tweakScore, true);
						}
						hasMove = true;
					}
					// A root tableau card with no parent onto a card scores 15, below the 20 given
					// when the parent is face down.
					if (!isFoundationCard && ht.hintTargetType == HINT_TARGET_TYPE.CARD && ht.cardTarget != null && c.cardParent == null && ht.cardTarget.CanCardBeMovedHere(c)) {
						if (!onlyCheck) {
							AddHint(HINT_TYPE.CARD, HINT_TARGET_TYPE.CARD, c, ht.cardTarget, -1, 15 + tweakScore, true);
						}
						hasMove = true;
					}
					// A king already at the top of a column is excluded.
					if (!isFoundationCard && ht.hintTargetType == HINT_TARGET_TYPE.TABLEAU && ht.cardTarget == null && ht.indexTarget != -1 && !c.IsCardTopTableauSlot() && c.cardNumber == Card.CARD_NUMBER_KING) {
						if (!onlyCheck) {
							AddHint(HINT_TYPE.CARD, HINT_TARGET_TYPE.TABLEAU, c, null, ht.indexTarget, 10 + tweakScore, true);
						}
						return true;
					}
					// This case has no isFoundationCard test, so it also covers foundation tops,
					// e.g. score 4 with tweak -1. It is shown only when the stock has no moves.
					if (ht.hintTargetType == HINT_TARGET_TYPE.CARD && ht.cardTarget != null && ((c.cardParent != null && c.cardParent.opened == true) || (c.cardParent == null && c.IsCardInTopFoundationList() != -1))) {
						if (ht.cardTarget.CanCardBeMovedHere(c)) {
							if (!onlyCheck) {
								AddHint(HINT_TYPE.CARD, HINT_TARGET_TYPE.CARD, c, ht.cardTarget, -1, 5 + tweakScore, !hasStockCardMoves);
							}
							hasMove = true;
						}
					}
				}
			}				
		}
		return hasMove;
	}

	//-----------------------------------------------------------------------------------------------------
	public void ShowHint() {
		// lowScore stays true unless some hint scores above SCORE_LOW.
		bool lowScore = true;

		// No hint while not playing, autocompleting, dealing, a card is flying, a hint is already
		// showing, or the previous stock card is still moving.
		if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING) {
			return;
		}
		if (Globals.admin.board.isAutocompleting || Globals.admin.board.isDealing) {
			return;
		}
		if (Globals.admin.board.isCardFlying) {
			return;
		}
		if (currentShowingHint != null) {
			return;
		}

		if (Globals.admin.board.stock.cardPrevious != null && Globals.admin.board.stock.cardPrevious.isFlying) {
			return;
		}

		for(int i=0; i<listHints.Count; i++) {
			if (listHints[i] != null) {
				// Add a random number
				listHints[i].randomNumber = (int)(SimpleRNG.GetUniform() * 100000.0);
				if (listHints[i].hintScore > HintSystem.SCORE_LOW) {
					lowScore = false;
				}
			}
		}

		// When every hint is low-value, sorting by the random numbers shuffles them, so repeated
		// requests can show different moves; this reorders listHints itself.
		if (lowScore && listHints.Count > 0) {
			listHints.Sort((x, y) => y.randomNumber.CompareTo(x.randomNumber));
		}

		if (listHints.Count > 0) {
			// Takes visible hints in list order, up to four; e.g. 6 hints with 2 hidden yield the
			// first 4 visible.
			int showHints = Mathf.Min(HintSystem.NUM_SHOW_HINTS, listHints.Count);
			int showCount = 0;
			for(int i=0; i<listHints.Count; i++) {
				if (listHints[i] != null && listHints[i].showHint) {
					listShowingHints.Add(listHints[i]);
					showCount++;
					if (showCount >= showHints) {
						break;
					}
				}
			}
		}

		if (currentShowingHint == null) {
			ShowNextHint();
		}
	}

	//-----------------------------------------------------------------------------------------------------
	private void ShowNextHint() {
		if (listShowingHints.Count > 0) {
			// Dequeues the front hint, so the queue shrinks by one per call.
			currentShowingHint = listShowingHints[0];
			listShowingHints.RemoveAt(0);

			if (currentShowingHint != null) {
				if (currentShowingHint.hintType == HINT_TYPE.STOCK) {
					// A stock hint has no card to fly, so a coroutine waits the fly time and then
					// advances the same way a card hint does.
					Globals.admin.StartCoroutine(ThreadWaitShowStockHint());
					Globals.admin.PlaySoundClip(Globals.admin.soundCore.SoundFlip, false);
				} else if (currentShowingHint.hintType == HINT_TYPE.CARD) {
					if (currentShowingHint.cardSource != null) {
						// Saved so FinishedCardFlying can return the card to where it was.
						currentShowingHint.oldCurrentPosition = currentShowingHint.cardSource.currentPosition;
						currentShowingHint.cardSource.PositionChildCards(true);

						Vector3 localPosition = Vector3.zero;
						if (currentShowingHint.hintTargetType == HINT_TARGET_TYPE.CARD && currentShowingHint.cardTarget != null) {
							// A card target is offset on Y by GetCardOffsetY so the source lands
							// in the next fanned spot.
							localPosition = currentShowingHint.cardTarget.trans.localPosition - new Vector3(0.0f, Globals.admin.board.GetCardOffsetY(currentShowingHint.cardTarget), 0.0f);
						} else if (currentShowingHint.hintTargetType == HINT_TARGET_TYPE.FOUNDATION && currentShowingHint.index != -1) {
							localPosition = Globals.admin.board.arrayFoundationSlots[currentShowingHint.index].trans.localPosition;
						} else if (currentShowingHint.hintTargetType == HINT_TARGET_TYPE.TABLEAU && currentShowingHint.index != -1) {
							localPosition = Globals.admin.board.arrayTableauSlots[currentShowingHint.index].trans.localPosition;
						}
						currentShowingHint.cardSource.FlyCard(localPosition, null, true, false, false, HintSystem.TIME_HINT_FLY, 0.0f, false);
					}
				}
				// Runs for both hint kinds; HintsUsed counts each hint shown, not each button
				// press.
				FadeInBlack();

				if (Globals.goalManager != null) {
					Globals.goalManager.HintsUsed++;
				}
			}
		} else {
			// Queue empty: the sequence ends by fading the backdrop out.
			FadeOutBlack();
		}
	}

	//-----------------------------------------------------------------------------------------------------
	private void FadeInBlack() {
		float zBlackBackground = 0.0f;

		// Any running fade-out is finished and forgotten before a new hint darkens the screen.
		if (tweenFadeOutBlack != null) {
			tweenFadeOutBlack.Complete();
			tweenFadeOutBlack = null;
		}
		if (currentShowingHint != null && currentShowingHint.hintType == HINT_TYPE.CARD && currentShowingHint.cardSource != null) {
			// The backdrop is placed 0.000001 beyond the source card sprite's z, layering it
			// against that card; for other hints it stays at z 0.
			zBlackBackground = currentShowingHint.cardSource.spriteCard.transK.position.z + 0.000001f;
		} else if (currentShowingHint != null && currentShowingHint.hintType == HINT_TYPE.STOCK) {
			// A stock hint instead fades the stock glow from invisible to white.
			Globals.admin.board.stock.spriteGlow.color = Globals.COLOR_INVISIBLE;
			Globals.admin.board.stock.spriteGlow.gameObject.SetActive(true);
			Globals.admin.board.stock.spriteGlow.DOColor(Color.white, HintSystem.TIME_BLACK_FADE);
		}
		Globals.admin.board.SpriteHintBlackBackground.transK.SetGlobalZ(zBlackBackground);

		if (!fadedToBlack) {
			fadedToBlack = true;
			Globals.admin.board.SpriteHintBlackBackground.gameObject.SetActive(true);
			Globals.admin.board.SpriteHintBlackBackground.DOColor(COLOR_HINT_BLACK_SHOW, HintSystem.TIME_BLACK_FADE);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	private void FadeOutBlack() {
		// Only when faded in; on completion FinishedBlackFadeOut hides the backdrop and glow and
		// resets their colours.
		if (fadedToBlack) {
			tweenFadeOutBlack = Globals.admin.board.SpriteHintBlackBackground.DOColor(COLOR_HINT_BLACK_HIDE, HintSystem.TIME_BLACK_FADE).OnComplete(FinishedBlackFadeOut);
			Globals.admin.board.stock.spriteGlow.DOColor(Globals.COLOR_INVISIBLE, HintSystem.TIME_BLACK_FADE);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void StopShowHint() {
		// Clears the queue, then completes the fly tween so the current card's animation ends at
		// once instead of playing out.
		listShowingHints.Clear();
		Globals.admin.board.stock.trans.SetZ(-1.0f);
		if (currentShowingHint != null && currentShowingHint.cardSource != null && currentShowingHint.hintType == HINT_TYPE.CARD && currentShowingHint.cardSource.tweenerFly != null) {
			currentShowingHint.cardSource.tweenerFly.Complete();
		}
		FadeOutBlack();
	}

	//-----------------------------------------------------------------------------------------------------
	public void FinishedBlackFadeOut() {
		// Resets everything FadeInBlack changed, so the next fade-in starts from hidden, invisible
		// sprites.
		Globals.admin.board.stock.trans.SetZ(-1.0f);

		Globals.admin.board.SpriteHintBlackBackground.gameObject.SetActive(false);
		Globals.admin.board.SpriteHintBlackBackground.color = HintSystem.COLOR_HINT_BLACK_HIDE;
		Globals.admin.board.stock.spriteGlow.gameObject.SetActive(false);
		Globals.admin.board.stock.spriteGlow.color = Globals.COLOR_INVISIBLE;
		fadedToBlack = false;

		tweenFadeOutBlack = null;
	}

	//-----------------------------------------------------------------------------------------------------
	IEnumerator ThreadWaitShowStockHint() {
		yield return new WaitForSeconds(HintSystem.TIME_HINT_FLY + 0.02f);
		FinishedCardFlying();
	}

	//-----------------------------------------------------------------------------------------------------
	public void FinishedCardFlying() {
		// Stock hints have no source card, so only card hints are moved back before the next hint
		// starts.
		if (currentShowingHint != null && currentShowingHint.cardSource != null) {
			currentShowingHint.cardSource.SetCardPosition(currentShowingHint.oldCurrentPosition);
		}
		currentShowingHint = null;
		ShowNextHint();
	}
}
