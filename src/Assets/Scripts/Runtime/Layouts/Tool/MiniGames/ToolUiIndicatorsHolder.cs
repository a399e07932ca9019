/*
 * Holds the three indicator variants, hides them together and returns the one that matches an
 * indicator type. Any type other than Line, Curved or Circle falls back to Line. InitIndicator
 * only returns the instance and does not call its Init.
 */
using BoardKings.LayoutGame;
using BoardKings.Layouts.Tool.MiniGames;
using MideRel.Extensions;
using UnityEngine;

public class ToolUiIndicatorsHolder : MonoBehaviour
{
    public ToolUiIndicatorPointer Line;
    public ToolUiIndicatorCircle Circle;
    public ToolUiIndicatorHalfElips Curved;

    public void HideAll()
    {
        Line.Hide();
        Circle.Hide();
        Curved.Hide();
    }

    public IUIToolIndicator InitIndicator(IndicatorType type)
    {
        switch (type)
        {
            case IndicatorType.Line:
                return Line;
            case IndicatorType.Curved:
                return Curved;
            case IndicatorType.Circle:
                return Circle;
        }

        return Line;
    }
}
