/*
 * Holds the sprite and three labels that the goal list panel fills for one goal row.
 */
using UnityEngine;

// Goal Item
public class GoalItem : MonoBehaviour
{
	public tk2dBaseSprite SpriteObtained;
	public tk2dTextMesh LabelGoalDescription;
	public tk2dTextMesh LabelGoalReward;
	public tk2dTextMesh LabelGoalProgress;
}
