using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

public class RenvaVelTests
{
    /// <summary>Starts RenvaVel on a copy of the web folder remembered in its settings.</summary>
    static RenvaVel.MainForm Start(string model, params System.Action<Form>[] answers)
    {
        Harness.Set(Harness.Settings(typeof(RenvaVel.MainForm)), "XMLConfigLocation", model);
        Harness.Answer(answers);
        RenvaVel.MainForm form = new RenvaVel.MainForm();
        form.Show();
        Harness.Pump();
        return form;
    }

    [Fact]
    public void StartLoadsTheSampleModelConnectsAndListsProjectsAndTypes()
    {
        Harness.NewState();
        string model = Harness.NewWeb();
        RenvaVel.MainForm form = Start(model, Harness.Press("OK"));
        Assert.Contains("first time", Harness.Dialogs.Single());
        Assert.Equal("Ok !", Harness.Get<Label>(form, "TFSCheckResult").Text);
        Assert.Equal(new[] { "Alpha", "Beta" }, Harness.Get<ComboBox>(form, "TeamProjectList").Items.Cast<string>());
        DataGridViewComboBoxColumn types = (DataGridViewComboBoxColumn)Harness.Get<DataGridView>(form, "IconList").Columns[0];
        Assert.Equal(new[] { "Default", "Bug", "Feature", "Task" }, types.Items.Cast<string>());
        form.Close();
    }
}
