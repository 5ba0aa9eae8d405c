/*
 * Boot (J1): AwakeScene reads the packs and configs from the web and opens the login screen.
 */
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootLoadsConfigsAndOpensLogin()
        {
            string output = Host.Run("boot-to-lobby.json");
            Assert.Contains("[web] http://cdn.playhub.example/config/jsonTextTranslate.json", output);
            Assert.Contains("[scene] LoginScene", output);
        }

        [Fact]
        public void PlayNowReachesTheLobbyWithProfileChipsAndGames()
        {
            string output = Host.Run("boot-to-lobby.json");
            Assert.Contains("[scene] LobbyScene", output);
            Assert.Contains("[text] textPlayerName: Lucky Seven", output);
            Assert.Contains("[text] textCurrentChip: 125,000", output);
            Assert.Contains("[sprite] imageBackground: backgroundSprites3", output);
        }
    }
}
