// Stand-in for the Unity engine (see README); the members the game's scripts call.
