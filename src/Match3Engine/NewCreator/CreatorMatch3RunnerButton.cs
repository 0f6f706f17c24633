/*
 * Opens the level creator on click, but only when the inherited isTest flag is true.
 */
namespace Match3Engine.NewCreator {
    public class CreatorMatch3RunnerButton : BaseTestObject {
        public void OnButtonClick() {
            if (isTest) {
                CreatorMatch3Runner.main.OpenCreator();
            }
        }
    }
}
