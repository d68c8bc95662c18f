// Stand-in for the game and its .NET script hook (namespace GTA), not the hook itself: the enums
// that the script names, with the members that it uses.
using System;

namespace GTA
{
    public enum GameKey { Action, BlindFighting, ControllerDPadUpDown, ControllerDPadLeftRight }

    public enum Bone { PH_L_Hand }

    public enum VehicleSeat { Driver }

    [Flags]
    public enum AnimationFlags
    {
        None = 0,
        UpperBodyOnly = 1,
        Loop = 2,
        SecondaryTask = 4,
        CancelableWithMovement = 8,
        AllowRotation = 16
    }

    public enum FontScaling { Pixel, ScreenUnits, FontSize }

    public enum FontEffect { None }

    public enum TextAlignment { Center, Right }

    public enum BlipColor { Blue }

    public enum BlipDisplay { Both4 }

    public enum BlipIcon { Building_DollarSign }
}
