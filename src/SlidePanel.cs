/*
 * The plain sliding panel: the scene gives it the panel to move, and ZhipaiTransitionPanel slides it
 * between its hidden and shown positions on TogglePanel.
 */
using UnityEngine;

public class SlidePanel : ZhipaiTransitionPanel
{
    public GameObject panel;

    protected override GameObject GetPanel()
    {
        return panel;
    }
}
