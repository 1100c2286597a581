// The promotions PromotionController offers (it names none yet).
[System.Serializable]
public class PromotionClass
{
}
