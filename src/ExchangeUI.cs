// What CrystalExchangeUI exchanges diamonds for.
public enum ExchangeUI
{
    水晶,
    石材,
}
