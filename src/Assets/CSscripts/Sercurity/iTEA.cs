// The encryption PlayerData uses for its saves (TEA implements it).
public interface iTEA
{
	string Encrypt(string Data, string Key);
	string Decrypt(string Data, string Key);
}
