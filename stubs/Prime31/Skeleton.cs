// Stand-in for the Prime31 plugins (skeleton; to be replaced by the real stand-in files).
public class EtceteraAndroid { }
public class PlayGameServices { }
public class GPGManager { }
public enum GPGLeaderboardTimeScope { }
public class MiniJSON { }
