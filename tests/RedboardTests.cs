/*
 * Tests drive the main window by finding its controls by name and clicking its buttons and menu
 * items, then check text boxes, tabs, the title and the files written. Other tests call Parse,
 * Define and Normalize on Expression directly. Tests run one at a time, which matters because the
 * named-function table in Expression is static and one test changes the process's current
 * directory.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Redboard.Tests
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using LambdaCalculus;
	using Xunit;

	/// <summary>
	/// Tests of the main window's jobs and of the interpreter's rules.
	/// </summary>
	public class RedboardTests
	{
		/// <summary>
		/// This text mixes ":=" with ".=", has a trailing # comment and breaks one statement across
		/// lines. The save test compares the written file with this exact string.
		/// </summary>
		private const string sHelpDefinitions = "True := \\xy.x;\r\n" +
			"S := \\xyz.y(x y z); #successor function for natural numbers\r\n" +
			"Y .= \\y.(\\x.y(x x))(\\x.y(x x));\r\nFalse :=\r\n\\xy.y;\r\n";

		/// <summary>
		/// The caller must Close the returned form.
		/// </summary>
		private static frmRedboard OpenForm()
		{
			frmRedboard oForm = new frmRedboard();
			oForm.Show();
			return oForm;
		}

		/// <summary>
		/// Searches nested controls and takes the first match; a name with no match throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static Control Find(Form oForm, string sName)
		{
			return oForm.Controls.Find(sName, true)[0];
		}

		/// <summary>
		/// Both text boxes are set before the click, so the evaluation sees the new definitions and
		/// expression.
		/// </summary>
		private static void Evaluate(Form oForm, string sDefinitions, string sExpression)
		{
			Find(oForm, "txtDefinitions").Text = sDefinitions;
			Find(oForm, "txtExpressionToEvaluate").Text = sExpression;
			((Button)Find(oForm, "btnEvaluate")).PerformClick();
		}

		[Fact]
		public void StartOpensDefinitionsWithoutHelpTab()
		{
			frmRedboard oForm = OpenForm();
			TabControl oTabs = (TabControl)Find(oForm, "Tabs");
			Assert.Equal("tabDefinitions", oTabs.SelectedTab.Name);
			Assert.Equal(3, oTabs.TabPages.Count);
			Assert.Empty(oForm.Controls.Find("tabHelp", true));
			oForm.Close();
		}

		[Fact]
		public void EvaluateShowsAbbreviatedResultAndBothTabs()
		{
			frmRedboard oForm = OpenForm();
			Evaluate(oForm, sHelpDefinitions, "S 2");
			// \yz.y (y (y z)) is the Church numeral 3: Name counts three applications of y ending
			// in z, so "3" is written.
			Assert.Equal("3", Find(oForm, "txtResult").Text);
			string[] sFull = ((TextBox)Find(oForm, "txtFullResult")).Lines;
			Assert.Equal("(\\xyz.y (x y z)) (\\fx.f (f x))", sFull[0]);
			Assert.Equal("\\yz.y (y (y z))", sFull[4]);
			Assert.StartsWith("# Elapsed time: ", sFull[6]);
			string[] sAbbreviated = ((TextBox)Find(oForm, "txtAbbreviatedResult")).Lines;
			Assert.Equal("S 2", sAbbreviated[0]);
			Assert.Equal("3", sAbbreviated[4]);
			oForm.Close();
		}

		[Fact]
		public void FileOutputsWriteEveryStep()
		{
			string sOriginalDirectory = Directory.GetCurrentDirectory();
			// The current directory is restored before evaluating, yet the files are expected in
			// sDirectory, so the form must take its output location when it is constructed.
			string sDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(sDirectory);
			Directory.SetCurrentDirectory(sDirectory);
			frmRedboard oForm = OpenForm();
			Directory.SetCurrentDirectory(sOriginalDirectory);
			// Clicking each item of the second menu turns on the file outputs checked below.
			foreach (MenuItem oItem in oForm.Menu.MenuItems[1].MenuItems)
				oItem.PerformClick();
			Evaluate(oForm, sHelpDefinitions, "S 2");
			oForm.Close();

			string[] sPlain = ReadEntries(sDirectory, "Results.txt");
			Assert.Equal(4, sPlain.Length);
			Assert.Equal("\\yz.y ((\\fx.f (f x)) y z)", sPlain[1]);
			Assert.Equal("\\yz.y (y (y z))", sPlain[3]);
			string[] sNamed = ReadEntries(sDirectory, "ResultsWithNamedFunctions.txt");
			// Step two has no name because \x.y (y x) has a single argument, so Name cannot read
			// it as a numeral.
			Assert.Equal(new string[] { "S 2", "\\yz.y (2 y z)", "\\yz.y ((\\x.y (y x)) z)", "3" }, sNamed);
			string[] sLatex = ReadEntries(sDirectory, "Results.tex");
			Assert.Equal("(\\lambda xyz.y\\; (x\\; y\\; z))\\; (\\lambda fx.f\\; (f\\; x)) \\\\", sLatex[3]);
			Assert.Equal("\\lambda yz.y\\; (y\\; (y\\; z))", sLatex[6]);
			string[] sNamedLatex = ReadEntries(sDirectory, "ResultsWithNamedFunctions.tex");
			Assert.Equal("\\mathrm{S}\\; 2 \\\\", sNamedLatex[3]);
			Assert.Equal("3", sNamedLatex[6]);
			string[] sComplexities = ReadEntries(sDirectory, "Complexities.txt");
			Assert.Equal(4, sComplexities.Length);
			// First step: identifiers y,x,y,z plus f,f,x make 7; lambdas 3+2 make 5; depth is
			// max(3,2), which is 3.
			Assert.Equal("Identifiers:\t7\tLambdas:\t5\tFunction Depth:\t3   ", sComplexities[0]);
			Directory.Delete(sDirectory, true);
		}

		private static string[] ReadEntries(string sDirectory, string sFileName)
		{
			// Empty entries are dropped, so blank lines don't count toward the asserted lengths.
			return File.ReadAllText(Path.Combine(sDirectory, sFileName)).Split(
				new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		[Fact]
		public void SaveWritesDefinitionsToCurrentFile()
		{
			frmRedboard oForm = OpenForm();
			string sFileName = Path.GetTempFileName();
			// Setting the non-public file name gives Save a target without a file dialog.
			typeof(frmRedboard).GetProperty("CurrentFileName", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(oForm, sFileName, null);
			Find(oForm, "txtDefinitions").Text = sHelpDefinitions;
			MenuItem oSave = oForm.Menu.MenuItems[0].MenuItems[1];
			Assert.True(oSave.Enabled);
			oSave.PerformClick();
			Assert.Equal(sHelpDefinitions, File.ReadAllText(sFileName));
			Assert.Equal("Redboard - (" + sFileName + ")", oForm.Text);
			oForm.Close();
			File.Delete(sFileName);
		}

		[Fact]
		public void HelpTabShowsAndHidesHelp()
		{
			frmRedboard oForm = OpenForm();
			TabControl oTabs = (TabControl)Find(oForm, "Tabs");
			MenuItem oHelpTab = oForm.Menu.MenuItems[2].MenuItems[0];
			oHelpTab.PerformClick();
			TabPage oHelp = oTabs.TabPages[oTabs.TabPages.Count - 1];
			Assert.Equal("tabHelp", oHelp.Name);
			Assert.StartsWith("Redboard is an application", oHelp.Controls[0].Text);
			oTabs.SelectedTab = oHelp;
			// A second click removes the Help tab while it is selected, and the selection falls
			// back to Definitions.
			oHelpTab.PerformClick();
			Assert.Equal(3, oTabs.TabPages.Count);
			Assert.Equal("tabDefinitions", oTabs.SelectedTab.Name);
			oForm.Close();
		}

		[Fact]
		public void NormalizeReducesInNormalOrderWithoutCapture()
		{
			// The definitions table is static, so earlier tests could leave names behind.
			Expression.ClearDefinitions();
			// Normal order substitutes the looping argument unevaluated, and \xy.y discards it.
			Assert.Equal("\\y.y", Expression.Parse("(\\xy.y) ((\\x.x x) (\\x.x x))").Normalize().ToString());
			// y is free in the value, so the bound y is renamed to the first letter free in
			// neither the value ({y}) nor the body ({x}), which is 'a'.
			Assert.Equal("\\a.y", Expression.Parse("(\\xy.x) y").Normalize().ToString());
			Expression oApplication = Expression.Parse("(\\x.x) ((\\x.x) y)");
			Assert.Equal("y", oApplication.Normalize().ToString());
			Assert.Equal("(\\x.x) ((\\x.x) y)", oApplication.ToString());
		}

		[Fact]
		public void DefineNormalizesOnlyColonEquals()
		{
			Expression.ClearDefinitions();
			Expression.Define(new string[] { "I := (\\x.x) (\\y.y)", "J .= (\\x.x) (\\y.y)", "K := J J" });
			Assert.Equal("\\y.y", Expression.Parse("I").ToString());
			Assert.Equal("(\\x.x) (\\y.y)", Expression.Parse("J").ToString());
			Assert.Equal("I", Expression.Parse("K").Abbreviation);
		}

		[Fact]
		public void ParseAndDefineRejectMalformedText()
		{
			Expression.ClearDefinitions();
			// These include multi-letter variables ("xyz", "x1"), a bad number, an undefined name,
			// unbalanced or empty parentheses, \ without arguments or period, and a non-letter
			// argument.
			string[] sExpressions = { "", " \t", "\\xyz.xyz", "x1", "2a", "Undefined", "(x", "x)", "()",
				"\\.x", "\\x x", "\\x.", "\\1.x", "x . y" };
			foreach (string sExpression in sExpressions)
				Assert.False(Accepts(sExpression, null), sExpression);
			// These cover no operator, a lowercase start, a leading digit, a space, an empty name
			// and a '#'.
			string[] sStatements = { "True = \\xy.x", "true := x", "1A := x", "A B := x", " := x", "A# := x" };
			foreach (string sStatement in sStatements)
				Assert.False(Accepts(null, sStatement), sStatement);
		}

		/// <summary>
		/// Parses the expression, or else defines the statement; false if that throws an
		/// ApplicationException.
		/// </summary>
		private static bool Accepts(string sExpression, string sStatement)
		{
			try
			{
				if (sExpression != null)
					Expression.Parse(sExpression);
				else
					Expression.Define(new string[] { sStatement });
				return true;
			}
			catch (ApplicationException)
			{
				// Only ApplicationException counts as a rejection; any other exception fails the
				// test.
				return false;
			}
		}
	}
}
