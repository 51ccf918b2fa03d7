/*
 * Checks a cold boot: after twelve seconds and one Submit, exactly System then Title are loaded,
 * the title's main layout is current, an input selection exists and no errors were logged.
 */
using System.Linq;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootsThroughSystemToTheTitleMainLayout()
        {
            using var game = new Game();
            game.Wait(12);
            game.Commands.Press("Submit");
            game.Wait(2);

            Assert.Equal(new[] { "System", "Title" }, Engine.LoadedSceneNames.ToArray());
            Assert.IsType<TitleMainLayout>(App.GameManager.CurrentSceneController.CurrentLayout);
            Assert.NotNull(App.InputManager.GetCurrentSelection());
            Assert.Empty(game.Errors);
        }
    }
}
