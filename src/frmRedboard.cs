/*
 * Hosts a Windows Forms front end for a lambda calculus evaluator. The user types named
 * definitions on the Definitions tab and an expression at the bottom. Clicking Evaluate splits the
 * definitions text into statements, passes them and the parsed expression to the Expression type,
 * normalizes the expression, and shows the result in three text boxes. The Open and Save dialogs
 * share one file name and one starting directory through two properties. When any File Outputs
 * item is checked, Evaluate also writes each step of the evaluation to fixed-name files in the
 * directory captured at startup.
 */
namespace Redboard {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Text.RegularExpressions;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	
	using LambdaCalculus;

	/// <summary>
	/// Main window of the lambda calculus interpreter.
	/// </summary>
	public class frmRedboard : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblExpression;
		private System.Windows.Forms.Button btnEvaluate;
		private System.Windows.Forms.Label lblResult;
		private System.Windows.Forms.TextBox txtResult;
		private System.Windows.Forms.TabPage tabDefinitions;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuOpen;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.MenuItem mnuFileSeparator;
		private System.Windows.Forms.TextBox txtDefinitions;
		private System.Windows.Forms.OpenFileDialog diaOpenFileDialog;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuSaveAs;
		private System.Windows.Forms.SaveFileDialog diaSaveFileDialog;

		/// <summary>
		/// Removes everything from a pound sign to the end of its line. Multiline lets $ match at
		/// every line end, so each match stops at its own line.
		/// </summary>
		private static Regex rComment = new Regex("#.*?$", RegexOptions.Multiline);
		/// <summary>
		/// Turns any run of CR and LF characters into one space, so a definition spread over
		/// several lines becomes a single statement.
		/// </summary>
		private static Regex rEndlines = new Regex("[\\n\\r]+");
		/// <summary>
		/// Treats a run of semicolons as one delimiter, so ";;" does not leave an empty statement
		/// between them.
		/// </summary>
		private static Regex rStatementDelimiters = new Regex(";+");
		/// <summary>
		/// Used to drop pieces that are empty or only whitespace, such as the text after the final
		/// semicolon.
		/// </summary>
		private static Regex rNonWhitespace = new Regex("\\S");

		private System.Windows.Forms.TextBox txtExpressionToEvaluate;
		private System.Windows.Forms.MenuItem mnuFileOutputs;
		private System.Windows.Forms.TextBox txtFullResult;
		private System.Windows.Forms.TextBox txtAbbreviatedResult;
		private System.Windows.Forms.MenuItem mnuComplexities;
		private System.Windows.Forms.TabPage tabHelp;
		private System.Windows.Forms.MenuItem mnuHelpTab;
		private System.Windows.Forms.TabControl Tabs;
		private System.Windows.Forms.TextBox txtHelp;
		private System.Windows.Forms.MenuItem mnuHelpSeparator;
		private System.Windows.Forms.TabPage tabResult;
		private System.Windows.Forms.TabPage tabResultWithNamedFunctions;
		private System.Windows.Forms.MenuItem mnuLatexWithNamedFunctions;
		private System.Windows.Forms.MenuItem mnuPlainText;
		private System.Windows.Forms.MenuItem mnuPlainTextWithNamedFunctions;
		private System.Windows.Forms.MenuItem mnuLatex;

		/// <summary>
		/// Working directory captured once at construction. Every output file path is built from
		/// it, so later changes to the process directory do not move the outputs.
		/// </summary>
		private string sExecutionDirectory;
		private System.ComponentModel.Container components = null;

		public frmRedboard()
		{
			InitializeComponent();
			txtHelp.Text = "Redboard is an application which interprets untyped lambda calculus expressions written" +
				" in plain text and evaluates them in normal order.\r\n\r\n" +
				"To evaluate a lambda calculus expression, simply type it into the \"Expression\" " +
				"field on the form and click the \"Evaluate\" button.\r\n" +
				"The plain text expressions Redboard understands look like conventional lambda calculus " +
				"expressions, but with the backslash character (\\) used to represent lambda and the " +
				"period character (.) used to represent the dot.  All function arguments in " +
				"the expressions must consist of single, lowercase letters.  For example,\r\n" +
				"\t(\\x.(\\y.x))\r\n" +
				"is a valid expression and\r\n" +
				"\t(\\arg1.(\\arg2.arg1))\r\n" +
				"is not.\r\n\r\n" +
				"Redboard can handle extra parentheses, extra whitespace and functions with " +
				"multiple arguments, hence\r\n" +
				"\t(\\x.(\\y.x))\r\n" +
				"\t\\xy.x\r\n" +
				"\t(\\x y.x)\r\n" +
				"\t(\\xy.(( x )))\r\n" +
				"are all valid and equivalent expressions.\r\n\r\n" +
				"There is no need for spaces in between function arguments where they are declared, " +
				"but spaces or parentheses are required in between elements in function bodies," +
				" thus\r\n" +
				"\t\\xyz.x y z\r\n" +
				"\t\\xyz.(x)(y) z\r\n" +
				"are valid, but\r\n" +
				"\t\\xyz.xyz\r\n" +
				"is not.\r\n\r\n" +
				"Named functions can be defined on the \"Definitions\" tab.  Function names may not " +
				"begin with numbers or lowercase letters and may not contain parentheses, semicolons," +
				" backslashes, periods, or pound signs (#).  A named function is declared like so:\r\n" + 
				"\tTrue := \\xy.x;\r\n\r\n" +
				"Definitions may be spread across multiple lines.  A definition must end with a " +
				"semicolon.\r\n\r\n" +
				"A pound sign and any text following it on the same line is ignored by the interpreter." +
				"  Use this for providing comments on definitions:\r\n" +
				"\tS := \\xyz.y(x y z); #successor function for natural numbers\r\n\r\n" +
				"When Redboard reads a definition that uses the \":=\" operator, it will automatically " +
				"try to normalize it before storing it.  Some functions cannot be normalized; they will " +
				"expand indefinitely.  Declare these functions with the \".=\" operator to let Redboard " +
				"know it should not attempt to normalize them.  For instance, the Y-combinator should " +
				"be defined like so:\r\n" +
				"\tY .= \\y.(\\x.y(x x))(\\x.y(x x));\r\n\r\n" +
				"Redboard automatically interprets natural numbers (0,1,2,3,etc.) as Church numerals.\r\n\r\n" +
				"Checking items in the \"File Outputs\" menu will cause Redboard to print output files to " +
				"the directory it is running in.  The files will be created or superceded each time an " +
				"expression is evaluated.  The files list results for each step in the evaluation.  Be " +
				"aware that these file outputs can be quite large and take a lot of time to produce.\r\n";
			sExecutionDirectory = Directory.GetCurrentDirectory();
			// The designer builds the Help page, but it is removed here so the app starts without
			// it. The field keeps the page object so mnuHelpTab_Click can add the same page back.
			Tabs.TabPages.Remove(tabHelp);
			// Removing a page can move the selection, so Definitions is selected explicitly.
			Tabs.SelectedTab = tabDefinitions;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmRedboard));
			this.txtFullResult = new System.Windows.Forms.TextBox();
			this.lblExpression = new System.Windows.Forms.Label();
			this.txtDefinitions = new System.Windows.Forms.TextBox();
			this.btnEvaluate = new System.Windows.Forms.Button();
			this.txtAbbreviatedResult = new System.Windows.Forms.TextBox();
			this.Tabs = new System.Windows.Forms.TabControl();
			this.tabDefinitions = new System.Windows.Forms.TabPage();
			this.tabResult = new System.Windows.Forms.TabPage();
			this.tabResultWithNamedFunctions = new System.Windows.Forms.TabPage();
			this.tabHelp = new System.Windows.Forms.TabPage();
			this.txtHelp = new System.Windows.Forms.TextBox();
			this.txtResult = new System.Windows.Forms.TextBox();
			this.lblResult = new System.Windows.Forms.Label();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuOpen = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.mnuSaveAs = new System.Windows.Forms.MenuItem();
			this.mnuFileSeparator = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuFileOutputs = new System.Windows.Forms.MenuItem();
			this.mnuPlainText = new System.Windows.Forms.MenuItem();
			this.mnuPlainTextWithNamedFunctions = new System.Windows.Forms.MenuItem();
			this.mnuLatex = new System.Windows.Forms.MenuItem();
			this.mnuLatexWithNamedFunctions = new System.Windows.Forms.MenuItem();
			this.mnuComplexities = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpTab = new System.Windows.Forms.MenuItem();
			this.mnuHelpSeparator = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.diaOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.diaSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.txtExpressionToEvaluate = new System.Windows.Forms.TextBox();
			this.Tabs.SuspendLayout();
			this.tabDefinitions.SuspendLayout();
			this.tabResult.SuspendLayout();
			this.tabResultWithNamedFunctions.SuspendLayout();
			this.tabHelp.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtFullResult
			// 
			this.txtFullResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFullResult.BackColor = System.Drawing.Color.SaddleBrown;
			this.txtFullResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtFullResult.Font = new System.Drawing.Font("Century", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtFullResult.ForeColor = System.Drawing.Color.LightSalmon;
			this.txtFullResult.Location = new System.Drawing.Point(0, 0);
			this.txtFullResult.Multiline = true;
			this.txtFullResult.Name = "txtFullResult";
			this.txtFullResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtFullResult.Size = new System.Drawing.Size(784, 365);
			this.txtFullResult.TabIndex = 0;
			this.txtFullResult.Text = "";
			// 
			// lblExpression
			// 
			this.lblExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblExpression.BackColor = System.Drawing.Color.Transparent;
			this.lblExpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblExpression.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.lblExpression.Location = new System.Drawing.Point(8, 400);
			this.lblExpression.Name = "lblExpression";
			this.lblExpression.Size = new System.Drawing.Size(72, 16);
			this.lblExpression.TabIndex = 2;
			this.lblExpression.Text = "Expression:";
			this.lblExpression.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDefinitions
			// 
			this.txtDefinitions.AcceptsReturn = true;
			this.txtDefinitions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDefinitions.BackColor = System.Drawing.Color.SaddleBrown;
			this.txtDefinitions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDefinitions.Font = new System.Drawing.Font("Century", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtDefinitions.ForeColor = System.Drawing.Color.LightSalmon;
			this.txtDefinitions.Location = new System.Drawing.Point(0, 0);
			this.txtDefinitions.Multiline = true;
			this.txtDefinitions.Name = "txtDefinitions";
			this.txtDefinitions.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDefinitions.Size = new System.Drawing.Size(784, 365);
			this.txtDefinitions.TabIndex = 3;
			this.txtDefinitions.Text = "";
			// 
			// btnEvaluate
			// 
			this.btnEvaluate.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnEvaluate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnEvaluate.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.btnEvaluate.Location = new System.Drawing.Point(704, 400);
			this.btnEvaluate.Name = "btnEvaluate";
			this.btnEvaluate.TabIndex = 4;
			this.btnEvaluate.Text = "Evaluate";
			this.btnEvaluate.Click += new System.EventHandler(this.btnEvaluate_Click);
			// 
			// txtAbbreviatedResult
			// 
			this.txtAbbreviatedResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAbbreviatedResult.BackColor = System.Drawing.Color.SaddleBrown;
			this.txtAbbreviatedResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAbbreviatedResult.Font = new System.Drawing.Font("Century", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtAbbreviatedResult.ForeColor = System.Drawing.Color.LightSalmon;
			this.txtAbbreviatedResult.Location = new System.Drawing.Point(0, 0);
			this.txtAbbreviatedResult.Multiline = true;
			this.txtAbbreviatedResult.Name = "txtAbbreviatedResult";
			this.txtAbbreviatedResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtAbbreviatedResult.Size = new System.Drawing.Size(784, 365);
			this.txtAbbreviatedResult.TabIndex = 6;
			this.txtAbbreviatedResult.Text = "";
			// 
			// Tabs
			// 
			this.Tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.Tabs.Controls.Add(this.tabDefinitions);
			this.Tabs.Controls.Add(this.tabHelp);
			this.Tabs.Controls.Add(this.tabResult);
			this.Tabs.Controls.Add(this.tabResultWithNamedFunctions);
			this.Tabs.Location = new System.Drawing.Point(0, 0);
			this.Tabs.Name = "Tabs";
			this.Tabs.SelectedIndex = 0;
			this.Tabs.Size = new System.Drawing.Size(792, 392);
			this.Tabs.TabIndex = 7;
			// 
			// tabDefinitions
			// 
			this.tabDefinitions.BackColor = System.Drawing.Color.Black;
			this.tabDefinitions.Controls.Add(this.txtDefinitions);
			this.tabDefinitions.Location = new System.Drawing.Point(4, 25);
			this.tabDefinitions.Name = "tabDefinitions";
			this.tabDefinitions.Size = new System.Drawing.Size(784, 363);
			this.tabDefinitions.TabIndex = 0;
			this.tabDefinitions.Text = "Definitions";
			// 
			// tabResult
			// 
			this.tabResult.BackColor = System.Drawing.Color.Black;
			this.tabResult.Controls.Add(this.txtFullResult);
			this.tabResult.Location = new System.Drawing.Point(4, 25);
			this.tabResult.Name = "tabResult";
			this.tabResult.Size = new System.Drawing.Size(784, 363);
			this.tabResult.TabIndex = 3;
			this.tabResult.Text = "Result";
			// 
			// tabResultWithNamedFunctions
			// 
			this.tabResultWithNamedFunctions.BackColor = System.Drawing.Color.Black;
			this.tabResultWithNamedFunctions.Controls.Add(this.txtAbbreviatedResult);
			this.tabResultWithNamedFunctions.Location = new System.Drawing.Point(4, 25);
			this.tabResultWithNamedFunctions.Name = "tabResultWithNamedFunctions";
			this.tabResultWithNamedFunctions.Size = new System.Drawing.Size(784, 363);
			this.tabResultWithNamedFunctions.TabIndex = 2;
			this.tabResultWithNamedFunctions.Text = "Result with Named Functions";
			// 
			// tabHelp
			// 
			this.tabHelp.BackColor = System.Drawing.Color.Black;
			this.tabHelp.Controls.Add(this.txtHelp);
			this.tabHelp.Location = new System.Drawing.Point(4, 22);
			this.tabHelp.Name = "tabHelp";
			this.tabHelp.Size = new System.Drawing.Size(784, 366);
			this.tabHelp.TabIndex = 4;
			this.tabHelp.Text = "Help";
			// 
			// txtHelp
			// 
			this.txtHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtHelp.BackColor = System.Drawing.Color.SaddleBrown;
			this.txtHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtHelp.Font = new System.Drawing.Font("Century", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtHelp.ForeColor = System.Drawing.Color.LightSalmon;
			this.txtHelp.Location = new System.Drawing.Point(0, -1);
			this.txtHelp.Multiline = true;
			this.txtHelp.Name = "txtHelp";
			this.txtHelp.ReadOnly = true;
			this.txtHelp.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtHelp.Size = new System.Drawing.Size(784, 368);
			this.txtHelp.TabIndex = 7;
			this.txtHelp.Text = "";
			// 
			// txtResult
			// 
			this.txtResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtResult.BackColor = System.Drawing.Color.SaddleBrown;
			this.txtResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtResult.Font = new System.Drawing.Font("Century", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtResult.ForeColor = System.Drawing.Color.LightSalmon;
			this.txtResult.Location = new System.Drawing.Point(88, 424);
			this.txtResult.Name = "txtResult";
			this.txtResult.ReadOnly = true;
			this.txtResult.Size = new System.Drawing.Size(608, 21);
			this.txtResult.TabIndex = 8;
			this.txtResult.Text = "";
			// 
			// lblResult
			// 
			this.lblResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblResult.BackColor = System.Drawing.Color.Transparent;
			this.lblResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblResult.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.lblResult.Location = new System.Drawing.Point(8, 424);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size(72, 16);
			this.lblResult.TabIndex = 9;
			this.lblResult.Text = "Result:";
			this.lblResult.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFile,
																					this.mnuFileOutputs,
																					this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuOpen,
																					this.mnuSave,
																					this.mnuSaveAs,
																					this.mnuFileSeparator,
																					this.mnuExit});
			this.mnuFile.Text = "&File";
			// 
			// mnuOpen
			// 
			this.mnuOpen.Index = 0;
			this.mnuOpen.Text = "&Open...";
			this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
			// 
			// mnuSave
			// 
			this.mnuSave.Enabled = false;
			this.mnuSave.Index = 1;
			this.mnuSave.Text = "&Save";
			this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
			// 
			// mnuSaveAs
			// 
			this.mnuSaveAs.Index = 2;
			this.mnuSaveAs.Text = "Save &As...";
			this.mnuSaveAs.Click += new System.EventHandler(this.mnuSaveAs_Click);
			// 
			// mnuFileSeparator
			// 
			this.mnuFileSeparator.Index = 3;
			this.mnuFileSeparator.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 4;
			this.mnuExit.Text = "E&xit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuFileOutputs
			// 
			this.mnuFileOutputs.Index = 1;
			this.mnuFileOutputs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.mnuPlainText,
																							this.mnuPlainTextWithNamedFunctions,
																							this.mnuLatex,
																							this.mnuLatexWithNamedFunctions,
																							this.mnuComplexities});
			this.mnuFileOutputs.Text = "File &Outputs";
			// 
			// mnuPlainText
			// 
			this.mnuPlainText.Index = 0;
			this.mnuPlainText.Text = "&Plain Text";
			this.mnuPlainText.Click += new System.EventHandler(this.OnCheckableMenuItemClick);
			// 
			// mnuPlainTextWithNamedFunctions
			// 
			this.mnuPlainTextWithNamedFunctions.Index = 1;
			this.mnuPlainTextWithNamedFunctions.Text = "Plain Text with &Named Functions";
			this.mnuPlainTextWithNamedFunctions.Click += new System.EventHandler(this.OnCheckableMenuItemClick);
			// 
			// mnuLatex
			// 
			this.mnuLatex.Index = 2;
			this.mnuLatex.Text = "&LaTeX";
			this.mnuLatex.Click += new System.EventHandler(this.OnCheckableMenuItemClick);
			// 
			// mnuLatexWithNamedFunctions
			// 
			this.mnuLatexWithNamedFunctions.Index = 3;
			this.mnuLatexWithNamedFunctions.Text = "LaTeX with Named &Functions";
			this.mnuLatexWithNamedFunctions.Click += new System.EventHandler(this.OnCheckableMenuItemClick);
			// 
			// mnuComplexities
			// 
			this.mnuComplexities.Index = 4;
			this.mnuComplexities.Text = "&Complexities";
			this.mnuComplexities.Click += new System.EventHandler(this.OnCheckableMenuItemClick);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 2;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpTab,
																					this.mnuHelpSeparator,
																					this.mnuAbout});
			this.mnuHelp.Text = "&Help";
			// 
			// mnuHelpTab
			// 
			this.mnuHelpTab.Index = 0;
			this.mnuHelpTab.Text = "Help &Tab";
			this.mnuHelpTab.Click += new System.EventHandler(this.mnuHelpTab_Click);
			// 
			// mnuHelpSeparator
			// 
			this.mnuHelpSeparator.Index = 1;
			this.mnuHelpSeparator.Text = "-";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 2;
			this.mnuAbout.Text = "&About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// diaOpenFileDialog
			// 
			this.diaOpenFileDialog.AddExtension = false;
			this.diaOpenFileDialog.Filter = "Lambda Expression Files (*.lmd)|*.lmd|All files (*.*)|*.*";
			this.diaOpenFileDialog.Title = "Open a Lambda Expression Definition File";
			// 
			// diaSaveFileDialog
			// 
			this.diaSaveFileDialog.DefaultExt = "lmd";
			this.diaSaveFileDialog.Filter = "Lambda Expression Files (*.lmd)|*.lmd|All files (*.*)|*.*";
			this.diaSaveFileDialog.Title = "Save Definitions File As...";
			// 
			// txtExpressionToEvaluate
			// 
			this.txtExpressionToEvaluate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtExpressionToEvaluate.BackColor = System.Drawing.Color.SaddleBrown;
			this.txtExpressionToEvaluate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtExpressionToEvaluate.Font = new System.Drawing.Font("Century", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtExpressionToEvaluate.ForeColor = System.Drawing.Color.LightSalmon;
			this.txtExpressionToEvaluate.Location = new System.Drawing.Point(88, 400);
			this.txtExpressionToEvaluate.Name = "txtExpressionToEvaluate";
			this.txtExpressionToEvaluate.Size = new System.Drawing.Size(608, 21);
			this.txtExpressionToEvaluate.TabIndex = 11;
			this.txtExpressionToEvaluate.Text = "";
			// 
			// frmRedboard
			// 
			this.AcceptButton = this.btnEvaluate;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(792, 449);
			this.Controls.Add(this.txtExpressionToEvaluate);
			this.Controls.Add(this.txtResult);
			this.Controls.Add(this.lblResult);
			this.Controls.Add(this.Tabs);
			this.Controls.Add(this.btnEvaluate);
			this.Controls.Add(this.lblExpression);
			this.ForeColor = System.Drawing.Color.Transparent;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mnuMain;
			this.Name = "frmRedboard";
			this.Text = "Redboard";
			this.Tabs.ResumeLayout(false);
			this.tabDefinitions.ResumeLayout(false);
			this.tabResult.ResumeLayout(false);
			this.tabResultWithNamedFunctions.ResumeLayout(false);
			this.tabHelp.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmRedboard());
		}

		/// <summary>
		/// The name of the file whose definitions are open for editing.
		/// </summary>
		private string CurrentFileName
		{
			get
			{
				// The save dialog's FileName is the value read back. The setter writes both
				// dialogs so they never disagree.
				return diaSaveFileDialog.FileName;
			}
			set
			{
				diaOpenFileDialog.FileName = value;
				diaSaveFileDialog.FileName = value;
				this.Text = string.Format("Redboard - ({0})", value);
				// Save stays disabled until Open or Save As sets a name, because mnuSave_Click
				// writes to this name without prompting.
				mnuSave.Enabled = true;
			}
		}

		/// <summary>
		/// The last directory set in the Open and Save As dialog boxes.
		/// </summary>
		private string CurrentDirectory
		{
			get
			{
				// Like CurrentFileName, this reads from the save dialog and writes to both
				// dialogs.
				return diaSaveFileDialog.InitialDirectory;
			}
			set
			{
				diaOpenFileDialog.InitialDirectory = value;
				diaSaveFileDialog.InitialDirectory = value;
			}
		}

		/// <summary>
		/// An event handler for "Evaluate" button clicks.
		/// </summary>
		private void btnEvaluate_Click(object sender, System.EventArgs evarg)
		{
			Cursor.Current = Cursors.WaitCursor;
			Expression oResultExpression;
			Expression oWorkingExpression;
			TimeSpan tsElapsed;
			Expression[] oSingleStepExpansion = null;

			try
			{
				// Definitions are cleared and then reloaded from the current text on every click.
				// This way, edits made on the Definitions tab apply to this evaluation.
				Expression.ClearDefinitions();
				Expression.Define(ParseDefinitions(txtDefinitions.Text));
				oWorkingExpression = Expression.Parse(txtExpressionToEvaluate.Text);

				// The measured span covers only the Normalize call. Parsing and filling the text
				// boxes fall outside it.
				Stopwatch.Start();
				oResultExpression = oWorkingExpression.Normalize();
				tsElapsed = Stopwatch.ElapsedTime;

				txtResult.Text = oResultExpression.Abbreviation;
				txtFullResult.Lines = new string[]{
					oWorkingExpression.ToString(),
					"",
					"# Evaluates to:",
					"",
					oResultExpression.ToString(),
					"",
					string.Format("# Elapsed time: {0}", tsElapsed)
				};
				// Reuses the abbreviation already shown in txtResult instead of reading it from
				// the result again.
				txtAbbreviatedResult.Lines = new string[]{
					oWorkingExpression.Abbreviation,
					"",
					"# Evaluates to:",
					"",
					txtResult.Text,
					"",
					string.Format("# Elapsed time: {0}", tsElapsed)
				};
				// The step-by-step expansion is produced only when at least one output is checked,
				// because it normalizes the expression a second time.
				if (mnuPlainText.Checked || mnuPlainTextWithNamedFunctions.Checked ||
					mnuLatex.Checked || mnuLatexWithNamedFunctions.Checked || mnuComplexities.Checked)
				{
					// This second normalization fills the array passed by reference. Each checked
					// writer below reads that same array.
					oWorkingExpression.Normalize(ref oSingleStepExpansion);
					if (mnuPlainText.Checked)
						PrintPlainTextResults(oSingleStepExpansion);
					if (mnuPlainTextWithNamedFunctions.Checked)
						PrintPlainTextResultsWithNamedFunctions(oSingleStepExpansion);
					if (mnuLatex.Checked)
						PrintLatexResults(oSingleStepExpansion);
					if (mnuLatexWithNamedFunctions.Checked)
						PrintLatexResultsWithNamedFunctions(oSingleStepExpansion);
					if (mnuComplexities.Checked)
						PrintComplexities(oSingleStepExpansion);
				}
			}
			catch (ApplicationException e)
			{
				// Only ApplicationException is handled here: the result line is cleared and the
				// message shown. The result tabs keep whatever they held before.
				txtResult.Text = "";
				MessageBox.Show(e.Message);
			}

			// Reached after both success and a handled ApplicationException, so the wait cursor
			// set at the start is undone.
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// An event handler for the "Open..." menu item.
		/// </summary>
		private void mnuOpen_Click(object sender, System.EventArgs e)
		{
			// Cancel returns before anything changes, so the current definitions and file name
			// stay as they were.
			if (diaOpenFileDialog.ShowDialog(this) == DialogResult.Cancel)
				return;

			TextReader oInFile = File.OpenText(diaOpenFileDialog.FileName);
			// Replaces the whole Definitions text with the file's contents.
			txtDefinitions.Text = oInFile.ReadToEnd();
			oInFile.Close();
			// The next Open and Save As dialogs start in the folder of the file just opened.
			CurrentDirectory = Path.GetDirectoryName(diaOpenFileDialog.FileName);
			// Setting the name also updates the window title and enables Save.
			CurrentFileName = diaOpenFileDialog.FileName;
		}

		/// <summary>
		/// An event handler for the "Save As..." menu item.
		/// </summary>
		private void mnuSaveAs_Click(object sender, System.EventArgs e)
		{
			if (diaSaveFileDialog.ShowDialog(this) == DialogResult.Cancel)
				return;
			// The name is stored first because mnuSave_Click writes to CurrentFileName, not to the
			// dialog result.
			CurrentFileName = diaSaveFileDialog.FileName;
			mnuSave_Click(sender, e);
		}

		/// <summary>
		/// An event handler for the "Save" menu item.
		/// </summary>
		private void mnuSave_Click(object sender, System.EventArgs e)
		{
			// Overwrites the file at CurrentFileName with the raw definitions text, comments and
			// line breaks included.
			StreamWriter oOutFile = new StreamWriter(CurrentFileName);
			oOutFile.Write(txtDefinitions.Text);
			oOutFile.Close();
		}

		/// <summary>
		/// An event handler for all of the menu items that will be checked and unchecked
		/// when clicked.
		/// </summary>
		private void OnCheckableMenuItemClick(object sender, System.EventArgs e)
		{
			// Every handler wired to this method belongs to a MenuItem, which is what makes the
			// cast hold.
			MenuItem oItem = (MenuItem)sender;
			oItem.Checked = !oItem.Checked;
		}

		/// <summary>
		/// An event handler for the "About" menu item.
		/// </summary>
		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this, 
				"An untyped Lambda Calculus expression interpreter and evaluator.\n" +
				"\nVersion 1.0\nMarch 2007\n" +
				"\ncreated by Jordan Fields\n(jordan@fields.example)\n",
				"About Redboard", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// An event handler for the "Exit" menu item.
		/// </summary>
		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// An event handler for the "Help Tab" menu item.
		/// </summary>
		private void mnuHelpTab_Click(object sender, System.EventArgs e)
		{
			// Flips the check mark first, so the tests below see the new state.
			OnCheckableMenuItemClick(sender, e);
			// The Contains test keeps the page from being added a second time.
			if (mnuHelpTab.Checked && !Tabs.Contains(tabHelp))
			{
				Tabs.TabPages.Add(tabHelp);
				return;
			}
			if (!mnuHelpTab.Checked && Tabs.Contains(tabHelp))
			{
				// The selection is saved before removal because removing a page can move it. If
				// Help itself was selected, Definitions takes its place.
				TabPage oSelectedTab = Tabs.SelectedTab;
				Tabs.TabPages.Remove(tabHelp);
				if (oSelectedTab == tabHelp)
					Tabs.SelectedTab = tabDefinitions;
				else
					Tabs.SelectedTab = oSelectedTab;
			}
		}

		/// <summary>
		/// Prints the results of an expression evaluation to a text file that can be
		/// compared with other evaluations.
		/// </summary>
		/// <param name="oExpressions">
		/// All of the expansions that lead to an expression's normal form.
		/// </param>
		private void PrintPlainTextResults(Expression[] oExpressions)
		{
			// Results.txt is recreated on each run, with one expression per step separated by
			// blank lines.
			StreamWriter oOutFile = new StreamWriter(Path.Combine(sExecutionDirectory, "Results.txt"));
			foreach (Expression oExpression in oExpressions)
			{
				oOutFile.WriteLine(oExpression.ToString());
				oOutFile.WriteLine("");
			}
			oOutFile.Close();
		}

		/// <summary>
		/// Same layout as PrintPlainTextResults, but each step uses its Abbreviation.
		/// </summary>
		private void PrintPlainTextResultsWithNamedFunctions(Expression[] oExpressions)
		{
			StreamWriter oOutFile = new StreamWriter(Path.Combine(sExecutionDirectory, "ResultsWithNamedFunctions.txt"));
			foreach (Expression oExpression in oExpressions)
			{
				oOutFile.WriteLine(oExpression.Abbreviation);
				oOutFile.WriteLine("");
			}
			oOutFile.Close();
		}

		/// <summary>
		/// Writes one line per step with three tab-separated counts, so the lines line up as
		/// columns.
		/// </summary>
		private void PrintComplexities(Expression[] oExpressions)
		{
			StreamWriter oOutFile = new StreamWriter(Path.Combine(sExecutionDirectory, "Complexities.txt"));
			foreach (Expression oExpression in oExpressions)
			{
				oOutFile.WriteLine("Identifiers:\t{0}\tLambdas:\t{1}\tFunction Depth:\t{2}   ",
					oExpression.IdentifierCount, oExpression.LambdaCount, oExpression.FunctionDepth);
			}
			oOutFile.Close();
		}

		/// <summary>
		/// Wraps all steps in a single eqnarray in a minimal standalone LaTeX document written to
		/// Results.tex.
		/// </summary>
		private void PrintLatexResults(Expression[] oExpressions)
		{
			StreamWriter oOutFile = new StreamWriter(Path.Combine(sExecutionDirectory, "Results.tex"));
			oOutFile.WriteLine("\\documentclass{article}");
			oOutFile.WriteLine("\\begin{document}");
			oOutFile.WriteLine("\\begin{eqnarray}");
			// Every row but the last ends with a LaTeX row break. For example, with 3 steps, rows
			// 0 and 1 get the break and row 2 is written bare below, so there is no trailing empty
			// row.
			for (int i=0; i<oExpressions.Length-1; i++)
				oOutFile.WriteLine("{0} \\\\", oExpressions[i].FullLatex);
			oOutFile.WriteLine(oExpressions[oExpressions.Length-1].FullLatex);
			oOutFile.WriteLine("\\end{eqnarray}");
			oOutFile.WriteLine("\\end{document}");
			oOutFile.Close();
		}

		/// <summary>
		/// Same structure as PrintLatexResults, but it uses LatexAbbreviation and writes
		/// ResultsWithNamedFunctions.tex.
		/// </summary>
		private void PrintLatexResultsWithNamedFunctions(Expression[] oExpressions)
		{
			StreamWriter oOutFile = new StreamWriter(Path.Combine(sExecutionDirectory, "ResultsWithNamedFunctions.tex"));
			oOutFile.WriteLine("\\documentclass{article}");
			oOutFile.WriteLine("\\begin{document}");
			oOutFile.WriteLine("\\begin{eqnarray}");
			for (int i=0; i<oExpressions.Length-1; i++)
				oOutFile.WriteLine("{0} \\\\", oExpressions[i].LatexAbbreviation);
			oOutFile.WriteLine(oExpressions[oExpressions.Length-1].LatexAbbreviation);
			oOutFile.WriteLine("\\end{eqnarray}");
			oOutFile.WriteLine("\\end{document}");
			oOutFile.Close();
		}

		/// <summary>
		/// Takes the definitions from a text file and converts them into a list of
		/// cleaned definitions.
		/// </summary>
		/// <param name="sLambdaCode">A string containing definitions in the text file format.</param>
		/// <returns>A list of definition statements that have had unnecessary whitespace stripped out.</returns>
		private static string[] ParseDefinitions(string sLambdaCode)
		{
			// Comments must be removed before line breaks become spaces. Otherwise a comment would
			// reach past its own line and swallow the definitions after it.
			sLambdaCode = rComment.Replace(sLambdaCode, "");
			sLambdaCode = rEndlines.Replace(sLambdaCode, " ");
			// Example: "True := \xy.x; #k" CR LF "F := \xy.y;;" becomes "True := \xy.x;  F :=
			// \xy.y;;" and splits into "True := \xy.x", "  F := \xy.y" and "".
			string[] oSplitDefinitions = rStatementDelimiters.Split(sLambdaCode);
			ArrayList oCleanedDefinitions = new ArrayList();
			foreach (string sStatement in oSplitDefinitions)
				if (rNonWhitespace.IsMatch(sStatement))
					oCleanedDefinitions.Add(sStatement.Trim());
			return (string[])oCleanedDefinitions.ToArray(typeof(string));
		}
	}
}
