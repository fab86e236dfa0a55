/*
 * Closes the generic ReorderableList over BallType into a serializable, non-generic class.
 */
using GarnoNo;
using System;
using UnityEngine;

[Serializable]
public class BallTypeReorderable : ReorderableList<BallType>
{
}
