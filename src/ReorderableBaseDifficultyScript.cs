/*
 * Serializable list of BaseDifficultyScript entries, indexed by DifficultyTypes in
 * GameDifficultyHandler.
 */
using System;
using UnityEngine;
using GarnoNo;

[Serializable]
public class ReorderableBaseDifficultyScript : ReorderableList<BaseDifficultyScript>
{
}
