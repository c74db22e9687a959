/*
 * Exposes six ObjectPool references through the singleton: red and blue pieces, their outlines,
 * and display variants.
 */
using Sakura.Core;
using UnityEngine;

public class ObjectPools : Singleton<ObjectPools> 
{
    public ObjectPool redPEGPieceObjectPool;
    public ObjectPool redPEGPieceOutlineObjectPool;
    public ObjectPool bluePEGPieceObjectPool;
    public ObjectPool bluePEGPieceOutlineObjectPool;
    public ObjectPool displayRedPEGPieceObjectPool;
    public ObjectPool displayBluePEGPieceObjectPool;
}
