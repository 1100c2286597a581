// Stand-in for Easy Save 2 (skeleton; to be replaced by the real stand-in files).
public class ES2 { }
public class ES2Settings { }
