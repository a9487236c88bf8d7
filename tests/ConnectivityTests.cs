/*
 * Tests the connectivity layer against the test backend, one piece at a time: the login, register
 * and update menu windows, the input markers, the postal-code lookup, remembered login,
 * profile-bound texts, reply parsing and the raw request flags. Scene builds a small menu: a
 * window labeled "form", a hidden "home" window, a MenuController that starts on "form", a warning
 * box and a ConnectivityInterfaceManager, with an empty "users" profile. Fields reach the manager
 * as TypedInputField entries in its access, register or modify lists. Results are read from the
 * warning text, the form's Animator state and whether home became active.
 */
using System.Linq;
using AppMenu;
using Connectivity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Net = Connectivity.Connectivity;

public class ConnectivityTests : SceneTest {
    /// <summary>
    /// Text of the current warning box; Warnings() replaces it so that an assertion can only match
    /// a message shown after that call.
    /// </summary>
    Text warning;
    MenuWindow home;
    ConnectivityInterfaceManager cim;

    /// <summary>
    /// Builds a loose InputField already holding the given text; Typed wraps it under a field name
    /// as the manager's lists expect.
    /// </summary>
    static InputField Input(string name, string text) { InputField f = Make(name, null, typeof(InputField)).GetComponent<InputField>(); f.text = text; return f; }
    static TypedInputField Typed(string name, string text) { return new TypedInputField { fieldName = name, field = Input(name, text) }; }

    void Warnings() {
        // The old box is hidden before a new WarningManager, with an Animator child and its own
        // Text, takes over.
        if (warning != null) warning.gameObject.SetActive(false);
        warning = Build<WarningManager>(w => { w.warningBoxAnimation = Make("box", w.gameObject, typeof(Animator)).GetComponent<Animator>(); w.warningTextBox = w.gameObject.AddComponent<Text>(); }).warningTextBox;
    }

    T Scene<T>() where T : MenuWindow {
        // Order matters: backend and empty users profile first, then the warning box and the form.
        // Home is deactivated before the MenuController starts on "form" with a 0.1 delay between
        // animations, and the 0.2 run gives it time to open that window.
        StartBackend();
        DBProfile.SetData("users", new DataProfile());
        Warnings();
        T form = Build<T>(w => { w.label = "form"; w.gameObject.AddComponent<Animator>(); });
        home = Build<MenuWindow>(w => w.label = "home");
        home.gameObject.SetActive(false);
        Build<MenuController>(m => { m.startLabel = "form"; m.delayBetweenAnimations = 0.1f; });
        cim = Build<ConnectivityInterfaceManager>();
        Engine.RunFor(0.2f);
        return form;
    }

    [Fact]
    public void LoginWindowGoesOnOnlyForAKnownUserAndGreets() {
        LoginMenuWindow form = Scene<LoginMenuWindow>();
        TypedInputField pass = Typed("password", "errada");
        cim.accessFields.Add(Typed("email", "maria@example.com"));
        cim.accessFields.Add(pass);
        // Calling this after a failed login must not move to home.
        form.ChangeWindowIfSuceeded("home");
        Assert.True(RunUntil(() => cim.isDone));
        Engine.RunFor(0.3f);
        Assert.False(home.gameObject.activeSelf);
        // The wrong password keeps the window in MenuWindow_Open with a not-found warning. The
        // right password greets the record's name, plays MenuWindow_Close, and only then does the
        // window change reach home.
        form.LoginAndClose();
        Assert.True(RunUntil(() => warning.text == "Aviso: email não encontrado em nosso banco de dados."));
        Animator animator = form.GetComponent<Animator>();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Open"));
        Warnings();
        pass.field.text = "segredo1";
        form.LoginAndClose();
        Assert.True(RunUntil(() => warning.text == "Seja bem vindo, Maria Souza."));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("MenuWindow_Close"));
        form.ChangeWindowIfSuceeded("home");
        Assert.True(RunUntil(() => home.gameObject.activeSelf));
    }

    [Fact]
    public void RegisterWindowAnswersEachReply() {
        RegisterMenuWindow form = Scene<RegisterMenuWindow>();
        Text regtext = Build<CynetorRAUIManager>(u => u.regtext = u.gameObject.AddComponent<Text>()).regtext;
        // The name is a single space, which fails the local '*' check without setting gotError.
        TypedInputField mail = Typed("email", "ana@example.com"), name = Typed("name", " ");
        cim.registerFields.AddRange(new[] { mail, Typed("password", "abc"), name });
        form.ChangeWindowIfSuceeded("home");
        Assert.Equal("Preencha todos os campos com '*'", regtext.text);
        Assert.True(RunUntil(() => !cim.gotError));
        name.field.text = "Ana";
        // An existing email gets the exists warning and stays on the form; a new email gets the
        // success warning and moves to home.
        mail.field.text = "maria@example.com";
        form.ChangeWindowIfSuceeded("home");
        Assert.True(RunUntil(() => warning.text == "Aviso: Cadastro ja existe."));
        Assert.False(home.gameObject.activeSelf);
        Warnings();
        mail.field.text = "ana@example.com";
        form.ChangeWindowIfSuceeded("home");
        Assert.True(RunUntil(() => warning.text == "Aviso: Registro bem sucedido. Por favor, tente entrar." && home.gameObject.activeSelf));
    }

    [Fact]
    public void UpdateWindowStoresTheChangeForTheLoggedUser() {
        UpdateMenuWindow form = Scene<UpdateMenuWindow>();
        cim.accessFields.Add(Typed("email", "maria@example.com"));
        // Logging in first gives the manager the user whose record the update changes.
        cim.Login();
        Assert.True(RunUntil(() => cim.isDone));
        TypedInputField fone = Typed("fone", "");
        cim.modifyFields.Add(Typed("name", "Maria Lima"));
        cim.modifyFields.Add(fone);
        // An empty fone is refused with a required-field warning naming it, with no error flag;
        // once filled, the change is stored, and a new login reads both new values back into the
        // users profile.
        form.ChangeWindowIfSuceeded("home");
        Assert.True(RunUntil(() => warning.text == "Aviso: O campo fone é obrigatorio!, favor preencher" && !cim.gotError));
        fone.field.text = "1188";
        form.ChangeWindowIfSuceeded("home");
        Assert.True(RunUntil(() => home.gameObject.activeSelf));
        cim.Login();
        Assert.True(RunUntil(() => cim.isDone));
        Assert.Equal("Maria Lima", DBProfile.GetData("users").data["name"]);
        Assert.Equal("1188", DBProfile.GetData("users").data["fone"]);
    }

    [Fact]
    public void InputMarkersAddTheirFieldOncePerList() {
        // Four email markers, two of them Login, then a password marker left at its default type.
        // accessFields must hold email once, taken from the first Login marker, and then password.
        // So a repeated name in a list is skipped, the default type is Login, and each other type
        // fills its own list.
        var types = new[] { ConnectivityInputMarker.FieldType.Login, ConnectivityInputMarker.FieldType.Register, ConnectivityInputMarker.FieldType.Update, ConnectivityInputMarker.FieldType.Login };
        ConnectivityInputMarker[] markers = types.Select(t => Build<ConnectivityInputMarker>(m => { m.fieldName = "email"; m.type = t; Make("field", m.gameObject, typeof(InputField)); })).ToArray();
        Build<ConnectivityInputMarker>(m => { m.fieldName = "password"; Make("field", m.gameObject, typeof(InputField)); });
        ConnectivityInterfaceManager manager = ConnectivityInterfaceManager.instance;
        Assert.Equal(new[] { "email", "password" }, manager.accessFields.Select(f => f.fieldName));
        Assert.Same(markers[0].GetComponentInChildren<InputField>(), manager.accessFields[0].field);
        Assert.Same(markers[1].GetComponentInChildren<InputField>(), manager.registerFields.Single().field);
        Assert.Same(markers[2].GetComponentInChildren<InputField>(), manager.modifyFields.Single().field);
    }

    [Fact]
    public void PostalCodeFillsTheAddressFields() {
        StartBackend();
        string[] names = { "logradouro", "bairro", "localidade", "uf", "numero" };
        // The lookup fills the four fields its reply names and leaves numero as typed; uf (index
        // 3) turning "SP" marks the reply's arrival.
        GetAdressFromCep cep = Build<GetAdressFromCep>(g => { g.cepField = Input("cep", "01001000"); g.inputs.AddRange(names.Select(n => new GetAdressFromCep.FillingInputField { fieldName = n, field = Input(n, "x") })); });
        cep.GetUserAdress();
        Assert.True(RunUntil(() => cep.inputs[3].field.text == "SP"));
        Assert.Equal(new[] { "Praça da Sé", "Sé", "São Paulo", "SP", "x" }, cep.inputs.Select(i => i.field.text));
    }

    [Fact]
    public void RememberedLoginIsRestoredAndSignsIn() {
        StartBackend();
        DBProfile.SetData("users", new DataProfile());
        // Saving with the toggle on makes the next RememberInputField restore both the login and
        // the toggle on its first frame. AutoLoginOnStart then signs that login in and fills the
        // users profile.
        RememberInputField first = Build<RememberInputField>(r => { r.input = Input("login", "maria@example.com"); r.toggle = Make("toggle", null, typeof(Toggle)).GetComponent<Toggle>(); });
        first.toggle.isOn = true;
        first.SavePreferences();
        RememberInputField next = Build<RememberInputField>(r => { r.input = Input("login", ""); r.toggle = Make("toggle", null, typeof(Toggle)).GetComponent<Toggle>(); });
        Engine.Frame();
        Assert.Equal("maria@example.com", next.input.text);
        Assert.True(next.toggle.isOn);
        Build<AutoLoginOnStart>(a => a.input = next.input);
        Assert.True(RunUntil(() => Logged("AutoLogin: found")));
        Assert.True(Net.gotInfo);
        Assert.Equal("Maria Souza", DBProfile.GetData("users").data["name"]);
        // After saving with the toggle off, a new field keeps its typed text and its toggle stays
        // off. isDone is already true right after AutoLoginOnStart is built, so no login request
        // is running.
        next.toggle.isOn = false;
        next.SavePreferences();
        RememberInputField last = Build<RememberInputField>(r => { r.input = Input("login", "typed"); r.toggle = Make("toggle", null, typeof(Toggle)).GetComponent<Toggle>(); });
        Build<AutoLoginOnStart>(a => a.input = last.input);
        Assert.True(Net.isDone);
        Engine.Frame();
        Assert.Equal("typed", last.input.text);
        Assert.False(last.toggle.isOn);
    }

    [Fact]
    public void ProfileTextsShowTheValueWhenEnabled() {
        // Both components copy a profile key into their text and keep the old text when the key is
        // absent.
        DBProfile.SetData("users", DBProfile.JsonToProfile("{\"name\":\"Maria\"}"));
        Text name = Build<GetFromProfile>(g => { g.gameObject.AddComponent<Text>(); g.profileInfo = "name"; }).GetComponent<Text>();
        Text missing = Build<GetFromProfile>(g => { g.gameObject.AddComponent<Text>().text = "old"; g.profileInfo = "fone"; }).GetComponent<Text>();
        InputField field = Build<InputFromProfile>(g => { g.gameObject.AddComponent<InputField>(); g.profileInfo = "name"; }).GetComponent<InputField>();
        InputField kept = Build<InputFromProfile>(g => { g.gameObject.AddComponent<InputField>().text = "old"; g.profileInfo = "fone"; }).GetComponent<InputField>();
        Assert.Equal(new[] { "Maria", "old", "Maria", "old" }, new[] { name.text, missing.text, field.text, kept.text });
        // The value is read again when the object is enabled, so the off-on cycle shows the new
        // name.
        DBProfile.SetData("users", DBProfile.JsonToProfile("{\"name\":\"Ana\"}"));
        name.gameObject.SetActive(false);
        name.gameObject.SetActive(true);
        Assert.Equal("Ana", name.text);
    }

    [Fact]
    public void RepliesAreParsedIntoProfiles() {
        // A repeated key keeps its first value, so id stays 7 with 2 entries, and HTML entities in
        // values are decoded.
        DataProfile one = DBProfile.JsonToProfile("{\"id\":\"7\",\"name\":\"Jo&atilde;o &amp; Cia\",\"id\":\"8\"}");
        Assert.Equal(2, one.data.Count);
        Assert.Equal("7", one.data["id"]);
        Assert.Equal("João & Cia", one.data["name"]);
        ArrayDataProfile rows = DBProfile.JsonToArrayProfile("[{\"id\":\"1\",\"n\":\"a\"},{\"id\":\"2\",\"n\":\"b&lt;\"}]");
        Assert.Equal(2, rows.data.Count);
        Assert.Equal("a", rows.data[0]["n"]);
        Assert.Equal("2", rows.data[1]["id"]);
        Assert.Equal("b<", rows.data[1]["n"]);
        // Values are percent-encoded, & and = included; passing true adds a trailing &.
        Assert.Equal("email=a%20b%40c.com&", Net.toURLParamenter("email", "a b@c.com", true));
        Assert.Equal("q=%26%3D", Net.toURLParamenter("q", "&="));
        Assert.Equal(5, Net.GetUniqueID().Split('-').Length);
        // SetData replaces the profile under a key, and GetData returns null for an unknown key.
        DBProfile.SetData("k", one);
        DataProfile other = new DataProfile();
        DBProfile.SetData("k", other);
        Assert.Same(other, DBProfile.GetData("k"));
        Assert.Null(DBProfile.GetData("no such key"));
    }

    [Fact]
    public void RequestsStartEmptyAndReportWhenDone() {
        StartBackend();
        ConnectivityInterfaceManager manager = Build<ConnectivityInterfaceManager>();
        // isDone is false until the request ends. gotInfo tells whether a record came back, and a
        // miss leaves the users profile empty.
        manager.PHPSelect("email=maria%40example.com");
        Assert.False(Net.isDone);
        Assert.True(RunUntil(() => Net.isDone));
        Assert.True(Net.gotInfo);
        Assert.Equal("Maria Souza", DBProfile.GetData("users").data["name"]);
        manager.PHPSelect("email=nobody");
        Assert.True(RunUntil(() => Net.isDone));
        Assert.False(Net.gotInfo);
        Assert.Empty(DBProfile.GetData("users").data);
        // An empty query with the "get" action on "videos" fills the "videos" array data with both
        // rows.
        manager.StartCoroutine(Net.ConnectToDBArray(string.Empty, "get", "videos", true));
        Assert.False(Net.isDone);
        Assert.True(RunUntil(() => Net.isDone));
        Assert.Equal(new[] { "museu", "parque" }, DBProfile.GetArrayData("videos").data.Select(v => v["name"]));
        // scriptSufix is static, so finally restores it, or every later request in the run would
        // use the wrong script.
        Net.scriptSufix = ".dat?"; // no such query script: the server answers with an error page
        try {
            manager.PHPSelect("email=maria%40example.com");
            Assert.True(RunUntil(() => Net.isDone));
            // With the error page as reply, serverLastResponse is left empty.
            Assert.Equal("", Net.serverLastResponse);
        } finally {
            Net.scriptSufix = ".php?";
        }
    }
}
