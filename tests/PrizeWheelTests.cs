/*
 * Checks the prize wheel against the account the servers keep. An account allowed to spin wins the
 * sticker amount stored on its server account; the client shows that amount, keeps it in
 * stickerValue and shows it in the lobby, and the wheel button is then hidden. An account whose
 * spin flag is cleared on the server is refused with a message and keeps zero stickers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrizeWheelTests
{
    [Fact]
    public void AnAccountAllowedToSpinWinsItsStickerOnce()
    {
        using (Online online = new Online())
        {
            online.LogIn("Bob");
            Assert.True(Start.Field<GameObject>(LobbyHandler2.Instance, "prizeWheelBtn").activeSelf);
            LobbyHandler2.Instance.ClickViewPrizeWheel();
            // The wait also needs the eighth prize name, so that the list from the server has
            // loaded before its text is checked.
            Start.Until(() => Start.Scene == "PrizeWheel Scene" && Globals.prizeNames[7] == "100 Sticker", "the prize list");
            Assert.StartsWith("5 Sticker\n10 Sticker", Start.Field<Text>(WheelHandler.Instance, "prizeNamesText").text);

            WheelHandler.Instance.ClickSpin();
            Text won = Start.Field<Text>(WheelHandler.Instance, "prizeWonText");
            Start.Until(() => won.text != string.Empty, "the prize");
            // The expected amount comes from the server's account, so the test holds whichever
            // prize the spin picks.
            int sticker = online.Servers.Accounts.Find("Bob").Sticker;
            Assert.Equal("You won " + sticker + " Sticker!", won.text);
            Assert.Equal(sticker, Globals.Instance.stickerValue);
            Assert.False(Globals.Instance.AllowedToSpin);

            WheelHandler.Instance.ClickBack();
            Start.Frames();
            Assert.Equal("Current Sticker: " + sticker, Start.Field<Text>(LobbyHandler2.Instance, "stickerText").text);
            Assert.False(Start.Field<GameObject>(LobbyHandler2.Instance, "prizeWheelBtn").activeSelf);
        }
    }

    [Fact]
    public void ASecondSpinIsRefused()
    {
        using (Online online = new Online())
        {
            online.LogIn("Bob");
            // The flag is cleared only on the server after login, so the refusal comes from the
            // server's check.
            online.Servers.Accounts.Find("Bob").AllowedToSpin = false;
            LobbyHandler2.Instance.ClickViewPrizeWheel();
            Start.Frames();
            WheelHandler.Instance.ClickSpin();
            Text msg = Start.Field<Text>(ConnectMessageHandler.Instance, "msg");
            Start.Until(() => msg.text == "You have no spin of the prize wheel left", "the refusal");
            Assert.Equal(0, online.Servers.Accounts.Find("Bob").Sticker);
            ConnectMessageHandler.Instance.ClickOK();
        }
    }
}
