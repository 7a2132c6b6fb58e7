using UnityEngine;

namespace AnimationOrTween
{

/// <summary>
/// List of possible animation directions.
/// </summary>

public enum Direction
{
	/// <summary>
	/// The values are signs: Reverse is -1, Forward is +1 and Toggle is 0.
	/// </summary>
	Reverse = -1,
	Toggle  =  0,
	Forward =  1,
}

/// <summary>
/// List of possible activation modes.
/// </summary>

public enum EnableCondition
{
	DoNothing			= 0,
	EnableThenPlay		= 1,
}

/// <summary>
/// List of possible deactivation modes.
/// </summary>

public enum DisableCondition
{
	/// <summary>
	/// These values line up with Direction, so -1 pairs with Reverse and 1 pairs with Forward.
	/// </summary>
	DisableAfterReverse	= -1,
	DoNotDisable		= 0,
	DisableAfterForward	= 1,
}

/// <summary>
/// List of possible callback triggers.
/// </summary>

public enum Trigger
{
	OnClick,
	OnHover,
	OnPress,
	OnHoverTrue,
	OnHoverFalse,
	OnPressTrue,
	OnPressFalse,
	OnActivate,
	OnActivateTrue,
	OnActivateFalse,
	OnDoubleClick,
	OnSelect,
	OnSelectTrue,
	OnSelectFalse,
}
}
