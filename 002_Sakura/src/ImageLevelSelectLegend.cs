/*
 * Marks a legend image as a reusable board-selection menu element.
 */
using UnityEngine.UI;
using Sakura.Core;

public class ImageLevelSelectLegend : ReusuableBoardSelectionMenuElement
{

}
