/*
 * Declares what a control-mapper selectable adds on top of cancel handling: a sprite, colour and
 * animation trigger for the disabled-highlighted state, per-direction auto-navigation switches,
 * and a cancel event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Rewired.UI;
using Rewired.Internal;

namespace Rewired.UI.ControlMapper {
    public interface ICustomSelectable : ICancelHandler {

        Sprite disabledHighlightedSprite { get; set; }
        Color disabledHighlightedColor { get; set; }
        string disabledHighlightedTrigger { get; set; }

        bool autoNavUp { get; set; }
        bool autoNavDown { get; set; }
        bool autoNavLeft { get; set; }
        bool autoNavRight { get; set; }

        event UnityAction CancelEvent;
    }
}
