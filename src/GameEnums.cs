// The game's shared enums. CurrencyType, RaceType and LootboxStatus are numbered as the title data and the
// saved lootbox slots store them; navPosition names are the panel names the menus look up.

/// <summary>
/// C1 coins, C2 gems, SW free spins, SP premium spins, BO boosts. FxManager indexes its coins by this order.
/// </summary>
public enum CurrencyType { C1 = 0, C2 = 1, SW = 2, SP = 3, BO = 4 }

public enum navPosition { main, race, shop, personalizzazione, upgrade, cratestage, multiplayer, bundlepack, spinandwin, testrace, credits }

public enum GameType { NONE, Single, Arena }

/// <summary>
/// race_list stores the type as this number (DataManager.parseRaceList).
/// </summary>
public enum RaceType { NONE = 0, TimeAttack = 1, OneOnOne = 2, Distance = 3, Endurance = 4, Trick = 5, TrickDuel = 6 }

public enum RaceState { Init, Countdown, Start, End }

public enum RagdollState { Animated, Ragdolled, BlendToAnim }

/// <summary>
/// Saved as a number in the lootbox slots (LootboxPlayerdata).
/// </summary>
public enum LootboxStatus { NONE = 0, Unlocking = 1, Unlocked = 2 }

public enum LeaderboardType { Top, Player, Friends }

public enum DailyQuestState { active, complete, collected }

/// <summary>
/// Quest text templates: "_" splits the words, X is the objective and Y the quest's val_y.
/// </summary>
public enum DailyQuestCategory { Play_XY_races, Win_X_races }
