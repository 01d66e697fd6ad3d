/// <summary>
/// Shared delegate and enum types: languages, difficulty levels, level names, teams, consumables
/// and achievements.
/// </summary>
public delegate void VoidFunction();

public enum Languages { Russian, English }

public enum DifficultTypes { Easy, Normal, Hard }

public enum LevelTypes { Level0, Level1_1, ComicsIntro, Credits }

public enum TeamTypes { Player, Enemy, Boss }

public enum ConsumeTypes { TurnBack }

public enum AchieveTypes { basicWorld, CollectSatisfaction }
