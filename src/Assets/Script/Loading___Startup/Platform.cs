// The store platform a build is made for (AppConfig.platform).
[System.Serializable]
public enum Platform
{
	Android,
	AmazonAndroid,
	AmazonMarket
}
