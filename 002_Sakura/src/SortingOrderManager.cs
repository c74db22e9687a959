/*
 * Singleton giving other components one shared sorting-order settings asset.
 */
using Sakura.Core;
using UnityEngine;

public class SortingOrderManager : Singleton<SortingOrderManager>
{
    public SortingOrderManagerSO settings;
}
