/*
 * A pooled outline marker with a piece type; its spawn and despawn hooks do nothing.
 */
using UnityEngine;
using Sakura.Core;
using Sakura.Core.Tools;

public class PEGPieceOutline : APooledObject
{
	public PEGPiece.PieceType outlineType;

	public override void OnSpawn()
	{
	}

	public override void OnDespawn()
	{
	}
}
