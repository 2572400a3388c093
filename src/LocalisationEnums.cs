/// <summary>
/// Declares the game's shared enumerations: achievement tiers and kinds, conversation keys, deer
/// animation phases, message states, narrative events, screen positions, endings and times of day.
/// </summary>
public enum AchievementRating
{
	Bronze,
	Silver,
	Gold,
	Platinum
}

public enum AchievementType
{
	Squirrel,
	Badger,
	Tortoise,
	Owl,
	Storm,
	Radio,
	Backstories,
	Constellations,
	Wind
}

public enum ConversationKey
{
	/// <summary>
	/// None is the first member, so a default-initialised ConversationKey holds None.
	/// </summary>
	None,
	Introduction,
	WalkingIn,
	LookingOut,
	ChanceMeeting,
	WanderingNature,
	OldLife,
	Lonely,
	PlayAGame,
	Squirrel,
	SquirrelBadMood,
	Owl,
	Constellations,
	ConstellationsEnd,
	ConstelRalphie,
	ConstelWorm,
	ConstelZowie,
	ConstelAvery,
	Storm,
	Tortoise,
	Reflection,
	Badger,
	WanderLonelyBridge,
	CliffBreakAway,
	ReflectionFlat,
	ReflectionMid,
	Wind,
	DadTalk,
	Frustration,
	ConstellationsSkip,
	ItMoved,
	IsThatIt,
	Misc,
	NotFoundOne,
	NotFoundTwo,
}

public enum DeerAnimationState
{
	None,
	WalkingIn,
	EatingGrass,
	WalkingToCliff,
	WaitingAtCliff,
	WalkingToCar,
	CloseUpAtCar,
	IdleAtCar
}

public enum MessageState
{
	RATED,
	REMIND,
	DECLINED,
}

public enum NarrativeEvent
{
	Wind,
	Squirrel,
	Tortoise,
	Badger,
	Owl
}

public enum Position
{
	Left,
	Middle,
	Right,
	/// <summary>
	/// Here None is last, with value 3, so a default-initialised Position is Left, not None.
	/// </summary>
	None
}

public enum Ending
{
	Good,
	MidLeave,
	MidStay,
	Bad
}

public enum TimeOfDay
{
	Sunrise,
	Sunset,
	Night,
	PreSunset
}
