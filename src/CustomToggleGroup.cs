/*
 * The toggle group of the chip shop's channel tabs: one tab is on at a time.
 */
using UnityEngine.UI;

public class CustomToggleGroup : ToggleGroup
{
}
