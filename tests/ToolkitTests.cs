/*
 * Tests the menu, warning, language, style, quiz, agenda and scene-transfer components. Each test
 * builds components with `Build` or `Make`, advances frames or game time, and asserts on text,
 * colors, activation and animator states. Tests that change process-wide state restore it in
 * `finally` blocks: the current language, the active dictionary, and files written under
 * `Resources.root`.
 */
using System.IO;
using System.Linq;
using AppLanguage;
using AppMenu;
using Quizz;
using Style;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ToolkitTests : SceneTest {
    [Fact]
    public void MenuOpensTheStartWindowThenSwitchesWindows() {
        // Both windows start inactive with an `Animator` child, so the controller alone decides
        // which window opens and when.
        MenuWindow[] w = new MenuWindow[2];
        Animator[] anim = new Animator[2];
        for (int i = 0; i < 2; i++) {
            GameObject go = Make("W");
            go.SetActive(false);
            w[i] = go.AddComponent<MenuWindow>();
            w[i].label = "w" + i;
            anim[i] = Make("Anim", go, typeof(Animator)).GetComponent<Animator>();
        }
        string asset = Path.Combine(Resources.root, "W1.prefab");
        // The prefab is written, loaded once, and its file deleted right away. The rest of the
        // test does not read the file again.
        File.WriteAllText(asset, "<GameObject name=\"W1\"><AppMenu.MenuWindow label=\"w1\"/></GameObject>");
        Resources.Load("W1");
        File.Delete(asset);
        // Only `w1` is registered in `windows`. `w0` is reached through `startLabel` and the start
        // delay of 0.1 s.
        Build<MenuController>(c => { c.startLabel = "w0"; c.startDelay = 0.1f; c.delayBetweenAnimations = 0.1f; c.windows.Add(w[1]); });
        Engine.Frame();
        // After one frame the 0.1 s start delay has not passed, so `w0` is still closed.
        Assert.False(w[0].gameObject.activeSelf);
        Assert.True(RunUntil(() => w[0].gameObject.activeSelf));
        Assert.True(anim[0].GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Open"));
        // Opening a window renames its object to "MenuWindow : " plus its label.
        Assert.Equal("MenuWindow : w0", w[0].name);
        // An unknown label must leave the open window open and still in its open state.
        MenuController.instance.GoToWindow("nada");
        Engine.RunFor(0.2f);
        Assert.True(w[0].gameObject.activeSelf);
        Assert.True(anim[0].GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Open"));
        // Switching plays the close state on `w0` at once. `w0` stays active until `w1` has
        // opened.
        MenuController.instance.GoToWindow("w1");
        Assert.True(anim[0].GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Close"));
        Assert.True(w[0].gameObject.activeSelf);
        Assert.True(RunUntil(() => w[1].gameObject.activeSelf));
        Assert.False(w[0].gameObject.activeSelf);
        Assert.True(anim[1].GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Open"));
        Assert.Equal("MenuWindow : w1", w[1].name);
    }

    [Fact]
    public void WarningsShowOneAtATime() {
        GameObject box = Make("Box", null, typeof(Animator));
        box.SetActive(false);
        Animator anim = box.GetComponent<Animator>();
        Text text = Make("Text", null, typeof(Text)).GetComponent<Text>();
        WarningManager m = Build<WarningManager>(x => { x.warningBoxAnimation = anim; x.warningTextBox = text; });
        // Two messages are queued together. The test checks that the second waits for the first to
        // finish.
        m.DisplayWarning("Sem conexão", 0.2f);
        m.DisplaySign("Cadastro feito", 0.2f);
        Engine.Frame();
        float start = Time.time;
        // A warning gets the "Aviso: " prefix. The sign shown later does not.
        Assert.Equal("Aviso: Sem conexão", text.text);
        Assert.True(box.activeSelf);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("RectOpen"));
        Assert.True(RunUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("RectClose")));
        Assert.True(Time.time - start >= 0.2f);
        Assert.True(box.activeSelf);
        Assert.True(RunUntil(() => !box.activeSelf));
        // The close state begins at 0.2 s, and the box is deactivated no earlier than 1.2 s after
        // the start.
        Assert.True(Time.time - start >= 1.2f);
        Assert.Equal("Aviso: Sem conexão", text.text);
        // The queued sign appears on the frame after the first box closes.
        Engine.Frame();
        Assert.Equal("Cadastro feito", text.text);
        Assert.True(box.activeSelf);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("RectOpen"));
        Assert.True(RunUntil(() => !box.activeSelf));
        // After the last message the box stays inactive.
        Engine.RunFor(0.1f);
        Assert.False(box.activeSelf);
    }

    [Fact]
    public void TranslationsFollowTheCurrentLanguage() {
        try {
            // The `Text` is added inside the inspector callback, before activation, so the marker
            // finds it when it starts and sets "Entrar".
            LanguageMarker marker = Build<LanguageMarker>(x => { x.gameObject.AddComponent<Text>(); x.code = "login"; });
            Text text = marker.GetComponent<Text>();
            Assert.Equal("Entrar", text.text);
            Assert.Equal("Senha", LanguageManager.translate("password"));
            // An unknown code translates to an empty string.
            Assert.Equal("", LanguageManager.translate("sair"));
            LanguageManager.currentLanguage = 1;
            // Changing `currentLanguage` does not retext existing markers until `ChangeByLanguage`
            // is called.
            Assert.Equal("Entrar", text.text);
            marker.ChangeByLanguage();
            Assert.Equal("Log in", text.text);
            Assert.Equal("Sign up", LanguageManager.translate("register"));
            Sprite[] sprites = { new Sprite(), new Sprite() };
            LanguageImageSwapper swapper = Build<LanguageImageSwapper>(x => { x.gameObject.AddComponent<Image>(); x.sprites.AddRange(sprites); });
            // With language 1 active, the swapper shows the second sprite.
            Assert.Same(sprites[1], swapper.GetComponent<Image>().sprite);
        } finally {
            LanguageManager.currentLanguage = 0;
        }
    }

    [Fact]
    public void SavedDictionaryLoadsBackAndReplacesTheLookup() {
        // A random name keeps the saved file apart from any other dictionary under the same
        // folder.
        string name = "t" + System.Guid.NewGuid().ToString("N");
        string path = Path.Combine(Resources.root, "Translations", "XML", name + ".xml");
        try {
            new LanguageDictionary { words = new[] { new Word("sair", new[] { "Sair", "Exit" }) } }.Save(path);
            // Loading uses the resource path without the ".xml" extension.
            Word word = LanguageDictionary.Load("Translations/XML/" + name).words.Single();
            Assert.Equal("sair", word.code);
            Assert.Equal(new[] { "Sair", "Exit" }, word.translations);
            LanguageManager.SetDictio(name);
            Assert.Equal("Sair", LanguageManager.translate("sair"));
            // `SetDictio` replaces the lookup rather than merging it, so "login" from the default
            // dictionary is no longer found.
            Assert.Equal("", LanguageManager.translate("login"));
        } finally {
            LanguageManager.SetDictio("translations");
            File.Delete(path);
        }
    }

    [Fact]
    public void StyleMarkersRestyleImagesButtonsAndTexts() {
        Sprite sprite = new Sprite();
        Font font = new Font();
        ColorBlock block = ColorBlock.defaultColorBlock;
        block.normalColor = Color.gray;
        Build<StyleManager>(s => {
            s.styles.Add(new ImageStyle { styleLabel = "Fundo", styleColor = Color.red, styleImage = sprite });
            s.styles.Add(new ImageStyle { styleLabel = "Liso", styleColor = Color.blue });
            s.buttonStyles.Add(new ButtonStyle { styleLabel = "Botao", buttonImageColor = Color.green, buttonColorBlock = block });
            s.textStyles.Add(new TextStyle { styleLabel = "Titulo", styleColor = Color.black, styleFont = font });
            s.textStyles.Add(new TextStyle { styleLabel = "Corpo", styleColor = Color.gray });
        });
        // Makes an object with the given components, adds a marker whose label equals the object
        // name, and applies the style at once.
        StyleMarker Marker(StyleMarker.ItemType type, string label, params System.Type[] parts) {
            StyleMarker m = (StyleMarker)Make(label, null, parts).AddComponent(typeof(StyleMarker));
            m.itemType = type; m.styleLabel = label;
            m.ConfigItem();
            return m;
        }
        Image image = Marker(StyleMarker.ItemType.Image, "Fundo", typeof(Image)).GetComponent<Image>();
        Assert.Equal(Color.red, image.color);
        Assert.Same(sprite, image.sprite);
        StyleMarker button = Marker(StyleMarker.ItemType.Button, "Botao", typeof(Image), typeof(Button));
        Assert.Equal(Color.green, button.GetComponent<Image>().color);
        Assert.Equal(Color.gray, button.GetComponent<Button>().colors.normalColor);
        Text text = Marker(StyleMarker.ItemType.Text, "Titulo", typeof(Text)).GetComponent<Text>();
        Assert.Equal(Color.black, text.color);
        Assert.Same(font, text.font);

        StyleMarker plain = Marker(StyleMarker.ItemType.Image, "Liso", typeof(Image));
        Assert.Equal(Color.blue, plain.GetComponent<Image>().color);
        // Restyling "Liso" to "Fundo" sets the sprite. Going back to "Liso", which has no sprite,
        // changes the color but keeps that sprite.
        plain.styleLabel = "Fundo";
        plain.ConfigItem();
        Assert.Same(sprite, plain.GetComponent<Image>().sprite);
        plain.styleLabel = "Liso";
        plain.ConfigItem();
        Assert.Equal(Color.blue, plain.GetComponent<Image>().color);
        Assert.Same(sprite, plain.GetComponent<Image>().sprite);
        StyleMarker textMarker = text.GetComponent<StyleMarker>();
        // A text style without a font likewise keeps the font set by "Titulo".
        textMarker.styleLabel = "Corpo";
        textMarker.ConfigItem();
        Assert.Equal(Color.gray, text.color);
        Assert.Same(font, text.font);
        // An unknown label leaves the components at their defaults: white, with no sprite.
        Image unknown = Marker(StyleMarker.ItemType.Image, "Nenhum", typeof(Image)).GetComponent<Image>();
        Assert.Equal(Color.white, unknown.color);
        Assert.Null(unknown.sprite);
        Text unknownText = Marker(StyleMarker.ItemType.Text, "Nenhum", typeof(Text)).GetComponent<Text>();
        Assert.Equal(Color.white, unknownText.color);
    }

    /// <summary>
    /// Sets up green and red answer styles plus a handler carrying `MenuWindow` and `Animator`. The
    /// handler stays inactive until a question is shown.
    /// </summary>
    QuizzInterfaceHandler BuildQuiz() {
        Build<StyleManager>(s => {
            s.styles.Add(new ImageStyle { styleLabel = "AnswerCorrect", styleColor = Color.green });
            s.styles.Add(new ImageStyle { styleLabel = "AnswerWrong", styleColor = Color.red });
        });
        Text question = Make("Question", null, typeof(Text)).GetComponent<Text>();
        GameObject pool = Make("Pool");
        ToggleGroup group = Make("Group", null, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        return Build<QuizzInterfaceHandler>(h => {
            h.gameObject.AddComponent<MenuWindow>();
            h.gameObject.AddComponent<Animator>();
            h.questionText = question; h.answerPoolArea = pool.transform; h.answerGroup = group;
        });
    }

    /// <summary>
    /// Turning on the chosen toggle colors every answer at once: the correct one green, all others
    /// red, whichever was chosen. The window then plays its close state, stays active through 0.8
    /// s, and deactivates within 1 s after that.
    /// </summary>
    static void Choose(QuizzInterfaceHandler h, int chosen, int correct) {
        Animator anim = h.GetComponent<Animator>();
        h.answers[chosen].toggle.isOn = true;
        for (int i = 0; i < h.answers.Count; i++)
            Assert.Equal(i == correct ? Color.green : Color.red, h.answers[i].GetComponent<Image>().color);
        Engine.Frame();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Close"));
        Assert.True(h.gameObject.activeSelf);
        Engine.RunFor(0.8f);
        Assert.True(h.gameObject.activeSelf);
        Assert.True(RunUntil(() => !h.gameObject.activeSelf, 1f));
    }

    /// <summary>
    /// Steps one frame and checks the open state, then reads each answer's text in the order of the
    /// pool's children.
    /// </summary>
    static string[] Shown(QuizzInterfaceHandler h) {
        Engine.Frame();
        Assert.True(h.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Open"));
        return h.answerPoolArea.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text).ToArray();
    }

    [Fact]
    public void QuizShowsAQuestionAndMarksTheAnswers() {
        QuizzInterfaceHandler h = BuildQuiz();
        Assert.False(h.gameObject.activeSelf);
        QuizzManager.instance.ShowQuestion();
        Assert.True(h.gameObject.activeSelf);
        // Either of two questions may be shown, so the expected answers and correct index follow
        // whichever text appears.
        bool capital = h.questionText.text == "Qual é a capital do Brasil?";
        if (!capital) Assert.Equal("Quantos dias tem uma semana?", h.questionText.text);
        Assert.Equal(capital ? new[] { "São Paulo", "Brasília", "Rio de Janeiro" } : new[] { "Sete", "Cinco" }, Shown(h));
        Choose(h, capital ? 0 : 1, capital ? 1 : 0);
    }

    [Fact]
    public void QuizFromAnotherFileTakesARightThenAWrongAnswer() {
        string path = Path.Combine(Resources.root, "Quizz", "XML", "Other.xml");
        // `correctAnswer` 2 is zero-based here: "Azul", the third answer, is the one `Choose`
        // expects to turn green.
        File.WriteAllText(path, "<QuizzHandler><questions><question><question>Cor do céu?</question><answers><answer>Verde</answer>" +
            "<answer>Roxo</answer><answer>Azul</answer></answers><correctAnswer>2</correctAnswer></question></questions></QuizzHandler>");
        try {
            QuizzInterfaceHandler h = BuildQuiz();
            QuizzManager.instance.ShowQuestion("Other");
            Assert.Equal("Cor do céu?", h.questionText.text);
            Assert.Equal(new[] { "Verde", "Roxo", "Azul" }, Shown(h));
            Choose(h, 2, 2);
            // `ShowQuestion()` with no file name still shows the question from "Other", so the
            // last loaded file stays in use. The second pass picks a wrong answer.
            QuizzManager.instance.ShowQuestion();
            Assert.Equal("Cor do céu?", h.questionText.text);
            Assert.Equal(new[] { "Verde", "Roxo", "Azul" }, Shown(h));
            Choose(h, 1, 2);
        } finally {
            File.Delete(path);
        }
    }

    [Fact]
    public void AgendaMakesOneRowPerEvent() {
        GameObject list = Make("List");
        Build<Agenda.Agenda>(a => {
            a.layoutGroup = list.transform;
            // Times are stored as hour.minute floats: 9.30 becomes "9:30", 12 becomes "12:00", and
            // 13.05 becomes "13:05".
            a.eventos.Add(new Agenda.Item { eventInfo = "Abertura", data = new Vector2(9.30f, 10.45f) });
            a.eventos.Add(new Agenda.Item { eventInfo = "Almoço", data = new Vector2(12f, 13.05f) });
        });
        Engine.Frame();
        string[] rows = list.transform.Cast<Transform>().Select(t => t.GetComponent<Agenda.AgendaItem>())
            .Select(r => r.data.text + " | " + r.eventInfo.text).ToArray();
        Assert.Equal(new[] { "9:30 - 10:45 | Abertura", "12:00 - 13:05 | Almoço" }, rows);
    }

    [Fact]
    public void DelayedSceneTransferLoadsAfterItsDelay() {
        Engine.RegisterScene("Fase", () => Make("Fase"));
        Engine.RegisterScene("Menu", () => { });
        GameObject old = Make("Old");
        // With `byButton` false, `GoToScene` loads the scene itself once `transferDelay` has
        // passed.
        DelayedSceneTransfer d = Build<DelayedSceneTransfer>(x => { x.gameObject.AddComponent<Animator>(); x.byButton = false; x.transferDelay = 0.3f; });
        Engine.Frame();
        d.GoToScene("Fase");
        Assert.True(d.anim.GetCurrentAnimatorStateInfo(0).IsName("Door_Close"));
        // At 0.1 s of the 0.3 s delay the old scene's objects still exist.
        Engine.RunFor(0.1f);
        Assert.True(old != null);
        Assert.True(RunUntil(() => old == null));
        // The scene load also destroys the transfer component, so only the new scene's own object
        // remains.
        Assert.True(d == null);
        Assert.Equal("Fase", SceneManager.GetActiveScene().name);
        GameObject fase = Object.FindObjectsOfType<Transform>().Single().gameObject;
        Assert.Equal("Fase", fase.name);
        // `ChangeScene` switches on the next frame and removes the previous scene's objects.
        SceneChanger.ChangeScene("Menu");
        Engine.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(fase == null);
    }

    [Fact]
    public void ByButtonTheSceneWaitsForGoToSavedScene() {
        int built = 0;
        Engine.RegisterScene("Fase", () => { });
        // Each load of "Menu" counts a build and makes a new transfer with an inactive door
        // `Animator` child.
        Engine.RegisterScene("Menu", () => { built++; Build<DelayedSceneTransfer>(d => { d.transferDelay = 0.05f; Make("Door", d.gameObject, typeof(Animator)).SetActive(false); }); });
        SceneChanger.ChangeScene("Menu");
        Engine.Frame();
        DelayedSceneTransfer t = DelayedSceneTransfer.instance;
        // After loading, the transfer has activated its door.
        Assert.True(t.anim.gameObject.activeSelf);
        // Called before any scene is saved. The count checked below shows this does not reload the
        // scene.
        t.GoToSavedScene();
        Engine.Frame();
        // `ReloadScene` plays the door close state. Because `byButton` is left at its default,
        // nothing loads until `GoToSavedScene` is called.
        t.ReloadScene();
        Assert.True(t.anim.GetCurrentAnimatorStateInfo(0).IsName("Door_Close"));
        Engine.RunFor(0.2f);
        Assert.Equal(1, built);
        t.GoToSavedScene();
        Engine.Frame();
        // `GoToSavedScene` loads the saved scene on the next frame, building "Menu" a second time
        // and destroying the old transfer.
        Assert.Equal(2, built);
        Assert.True(t == null);
        t = DelayedSceneTransfer.instance;
        // `GoToScene` only saves "Fase": after 0.2 s "Menu" is still active, and the next
        // `GoToSavedScene` performs the switch.
        t.GoToScene("Fase");
        Engine.RunFor(0.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        t.GoToSavedScene();
        Engine.Frame();
        Assert.Equal("Fase", SceneManager.GetActiveScene().name);
    }
}
