// The state delegate of the soldier bots: System.Action itself, since the melee bots assign System.Action values.
global using PerformAction = System.Action;
