/*
 * Clears the hole selection through GameManager, and only when a hole is selected.
 */
using Sakura.Core;
using UnityEngine;

public class CancelSelection : MonoBehaviour
{
    public void CancelSelectionButton()
    {
        if (GameManager.Instance.loadedLevelBoard.currentlySelected != null)
        {
            GameManager.Instance.ClearSelectionData(true);
        }
    }
}
