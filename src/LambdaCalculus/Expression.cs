namespace LambdaCalculus
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// A term of the untyped lambda calculus: a variable, a function of one argument or the
	/// application of one term to another. A term never changes once it is built.
	/// </summary>
	public class Expression
	{
		private static Regex rToken = new Regex("[()\\\\.]|[^\\s()\\\\.]+");
		private static Regex rFunctionName = new Regex("^[^\\s0-9a-z();\\\\.#][^\\s();\\\\.#]*$");
		private static Regex rLatexSpecialCharacters = new Regex("[$%&_{}]");

		/// <summary>
		/// The stored terms of the named functions, by name.
		/// </summary>
		private static Hashtable oDefinitions = new Hashtable();

		/// <summary>
		/// The names of the named functions in the order they were first defined.
		/// </summary>
		private static ArrayList oDefinitionNames = new ArrayList();

		/// <summary>
		/// The letter of a variable, or the argument of a function.
		/// </summary>
		private char cVariable;

		/// <summary>
		/// The body of a function; null for variables and applications.
		/// </summary>
		private Expression oBody;

		/// <summary>
		/// The applied term of an application; null for variables and functions.
		/// </summary>
		private Expression oFunction;

		/// <summary>
		/// The argument of an application; null for variables and functions.
		/// </summary>
		private Expression oArgument;

		/// <summary>
		/// The free variables, one bit a letter: 'a' is bit 0, 'z' bit 25.
		/// </summary>
		private int iFreeVariables;

		private Expression(char cVariable)
		{
			this.cVariable = cVariable;
			iFreeVariables = Bit(cVariable);
		}

		private Expression(char cArgument, Expression oBody)
		{
			cVariable = cArgument;
			this.oBody = oBody;
			iFreeVariables = oBody.iFreeVariables & ~Bit(cArgument);
		}

		private Expression(Expression oFunction, Expression oArgument)
		{
			this.oFunction = oFunction;
			this.oArgument = oArgument;
			iFreeVariables = oFunction.iFreeVariables | oArgument.iFreeVariables;
		}

		/// <summary>
		/// Forgets all named functions.
		/// </summary>
		public static void ClearDefinitions()
		{
			oDefinitions.Clear();
			oDefinitionNames.Clear();
		}

		/// <summary>
		/// Stores named functions, in order, so that each may use those before it.
		/// </summary>
		/// <param name="sStatements">Statements of the form "Name := body" or "Name .= body".
		/// ":=" normalizes the body before storing it; ".=" stores it as it is.</param>
		public static void Define(string[] sStatements)
		{
			foreach (string sStatement in sStatements)
			{
				int iOperator = sStatement.IndexOf(":=");
				int iUnnormalizedOperator = sStatement.IndexOf(".=");
				if (iOperator < 0 || (iUnnormalizedOperator >= 0 && iUnnormalizedOperator < iOperator))
					iOperator = iUnnormalizedOperator;
				if (iOperator < 0)
					throw new ApplicationException(string.Format(
						"\"{0}\" is not a definition: it has neither \":=\" nor \".=\".", sStatement));
				string sName = sStatement.Substring(0, iOperator).Trim();
				if (!rFunctionName.IsMatch(sName))
					throw new ApplicationException(string.Format("\"{0}\" is not a valid function name.", sName));
				Expression oExpression = Parse(sStatement.Substring(iOperator + 2));
				if (sStatement[iOperator] == ':')
					oExpression = oExpression.Normalize();
				if (!oDefinitions.Contains(sName))
					oDefinitionNames.Add(sName);
				oDefinitions[sName] = oExpression;
			}
		}

		/// <summary>
		/// Reads an expression written in plain text, with the named functions defined so far.
		/// </summary>
		public static Expression Parse(string sText)
		{
			MatchCollection oTokens = rToken.Matches(sText);
			int iPosition = 0;
			if (oTokens.Count == 0)
				throw new ApplicationException("The expression is empty.");
			Expression oExpression = ParseSequence(oTokens, ref iPosition, sText);
			if (iPosition < oTokens.Count)
				throw new ApplicationException(string.Format("Unbalanced parentheses in \"{0}\".", sText));
			return oExpression;
		}

		/// <summary>
		/// Reads the elements up to a closing parenthesis or the end as one application.
		/// </summary>
		private static Expression ParseSequence(MatchCollection oTokens, ref int iPosition, string sText)
		{
			Expression oSequence = null;
			while (iPosition < oTokens.Count && oTokens[iPosition].Value != ")")
			{
				Expression oElement = ParseElement(oTokens, ref iPosition, sText);
				oSequence = oSequence == null ? oElement : new Expression(oSequence, oElement);
			}
			if (oSequence == null)
				throw new ApplicationException(string.Format(
					"Empty parentheses or function body in \"{0}\".", sText));
			return oSequence;
		}

		/// <summary>
		/// Reads a variable, number, named function, parenthesized term or function. A function's
		/// body takes the rest of the sequence it stands in.
		/// </summary>
		private static Expression ParseElement(MatchCollection oTokens, ref int iPosition, string sText)
		{
			string sToken = oTokens[iPosition++].Value;
			if (sToken == "(")
			{
				Expression oInner = ParseSequence(oTokens, ref iPosition, sText);
				if (iPosition++ == oTokens.Count)
					throw new ApplicationException(string.Format("Unbalanced parentheses in \"{0}\".", sText));
				return oInner;
			}
			if (sToken == "\\")
			{
				string sArguments = "";
				for (; iPosition < oTokens.Count && oTokens[iPosition].Value != "."; iPosition++)
				{
					foreach (char cArgument in oTokens[iPosition].Value)
						if (cArgument < 'a' || cArgument > 'z')
							throw new ApplicationException(string.Format(
								"\"{0}\" is not a lowercase letter, in \"{1}\".", oTokens[iPosition].Value, sText));
					sArguments += oTokens[iPosition].Value;
				}
				if (iPosition++ == oTokens.Count)
					throw new ApplicationException(string.Format("A \\ has no period in \"{0}\".", sText));
				if (sArguments.Length == 0)
					throw new ApplicationException(string.Format("A \\ has no arguments in \"{0}\".", sText));
				Expression oFunction = ParseSequence(oTokens, ref iPosition, sText);
				for (int i = sArguments.Length - 1; i >= 0; i--)
					oFunction = new Expression(sArguments[i], oFunction);
				return oFunction;
			}
			if (sToken[0] >= 'a' && sToken[0] <= 'z')
			{
				if (sToken.Length > 1)
					throw new ApplicationException(string.Format(
						"\"{0}\" is not a variable: variables are single lowercase letters.", sToken));
				return new Expression(sToken[0]);
			}
			if (sToken[0] >= '0' && sToken[0] <= '9')
			{
				foreach (char cDigit in sToken)
					if (cDigit < '0' || cDigit > '9')
						throw new ApplicationException(string.Format("\"{0}\" is not a number.", sToken));
				Expression oNumeral = new Expression('x');
				for (int i = int.Parse(sToken); i > 0; i--)
					oNumeral = new Expression(new Expression('f'), oNumeral);
				return new Expression('f', new Expression('x', oNumeral));
			}
			Expression oDefinition = (Expression)oDefinitions[sToken];
			if (oDefinition == null)
				throw new ApplicationException(string.Format("\"{0}\" is not defined, in \"{1}\".", sToken, sText));
			return oDefinition;
		}

		/// <summary>
		/// Reduces the expression in normal order until no redex is left.
		/// </summary>
		/// <returns>The normal form; this expression stays as it is.</returns>
		public Expression Normalize()
		{
			Expression oStep = this;
			for (Expression oNext = Reduce(); oNext != null; oNext = oNext.Reduce())
				oStep = oNext;
			return oStep;
		}

		/// <summary>
		/// Reduces the expression in normal order until no redex is left.
		/// </summary>
		/// <param name="oSteps">Receives this expression, the expression after each reduction
		/// step and, last, the normal form.</param>
		public void Normalize(ref Expression[] oSteps)
		{
			ArrayList oStepList = new ArrayList();
			for (Expression oStep = this; oStep != null; oStep = oStep.Reduce())
				oStepList.Add(oStep);
			oSteps = (Expression[])oStepList.ToArray(typeof(Expression));
		}

		/// <summary>
		/// Reduces the leftmost outermost redex.
		/// </summary>
		/// <returns>The reduced expression, or null if there is no redex.</returns>
		private Expression Reduce()
		{
			Expression oReduced;
			if (oBody != null)
			{
				oReduced = oBody.Reduce();
				return oReduced == null ? null : new Expression(cVariable, oReduced);
			}
			if (oFunction == null)
				return null;
			if (oFunction.oBody != null)
				return oFunction.oBody.Substitute(oFunction.cVariable, oArgument);
			oReduced = oFunction.Reduce();
			if (oReduced != null)
				return new Expression(oReduced, oArgument);
			oReduced = oArgument.Reduce();
			return oReduced == null ? null : new Expression(oFunction, oReduced);
		}

		/// <summary>
		/// Replaces the free occurrences of a variable, renaming bound variables that would
		/// capture a free variable of the value.
		/// </summary>
		private Expression Substitute(char cName, Expression oValue)
		{
			if ((iFreeVariables & Bit(cName)) == 0)
				return this;
			if (oFunction != null)
				return new Expression(oFunction.Substitute(cName, oValue), oArgument.Substitute(cName, oValue));
			if (oBody == null)
				return oValue;
			if ((oValue.iFreeVariables & Bit(cVariable)) == 0)
				return new Expression(cVariable, oBody.Substitute(cName, oValue));
			int iUsed = oValue.iFreeVariables | oBody.iFreeVariables;
			for (char cFree = 'a'; cFree <= 'z'; cFree++)
				if ((iUsed & Bit(cFree)) == 0)
					return new Expression(cFree, oBody.Substitute(cVariable, new Expression(cFree)).Substitute(cName, oValue));
			throw new ApplicationException(string.Format(
				"No letter is free to rename {0} in \"{1}\".", cVariable, this));
		}

		private static int Bit(char cLetter)
		{
			return 1 << (cLetter - 'a');
		}

		/// <summary>
		/// Tells whether two expressions are equal up to renaming of bound variables.
		/// </summary>
		/// <param name="sFirstBound">The arguments of the functions around the first, innermost last.</param>
		/// <param name="sSecondBound">The arguments of the functions around the second.</param>
		private static bool Equivalent(Expression oFirst, Expression oSecond, string sFirstBound, string sSecondBound)
		{
			if (oFirst.iFreeVariables != oSecond.iFreeVariables)
				return false;
			if (oFirst.oBody != null)
				return oSecond.oBody != null && Equivalent(oFirst.oBody, oSecond.oBody,
					sFirstBound + oFirst.cVariable, sSecondBound + oSecond.cVariable);
			if (oFirst.oFunction != null)
				return oSecond.oFunction != null &&
					Equivalent(oFirst.oFunction, oSecond.oFunction, sFirstBound, sSecondBound) &&
					Equivalent(oFirst.oArgument, oSecond.oArgument, sFirstBound, sSecondBound);
			int iBinding = sFirstBound.LastIndexOf(oFirst.cVariable);
			return oSecond.IsVariable(oSecond.cVariable) && iBinding == sSecondBound.LastIndexOf(oSecond.cVariable) &&
				(iBinding >= 0 || oFirst.cVariable == oSecond.cVariable);
		}

		private bool IsVariable(char cName)
		{
			return oBody == null && oFunction == null && cVariable == cName;
		}

		/// <summary>
		/// The name of the first named function equal to this expression, else the number it is
		/// the Church numeral of, else null.
		/// </summary>
		private string Name()
		{
			foreach (string sName in oDefinitionNames)
				if (Equivalent(this, (Expression)oDefinitions[sName], "", ""))
					return sName;
			if (oBody == null || oBody.oBody == null || oBody.cVariable == cVariable)
				return null;
			int iCount = 0;
			Expression oInner = oBody.oBody;
			for (; oInner.oFunction != null && oInner.oFunction.IsVariable(cVariable); oInner = oInner.oArgument)
				iCount++;
			return oInner.IsVariable(oBody.cVariable) ? iCount.ToString() : null;
		}

		/// <summary>
		/// Writes the expression as text.
		/// </summary>
		/// <param name="bAbbreviate">Whether named functions and numbers are written by name.</param>
		/// <param name="bLatex">Whether the text is LaTeX for math mode.</param>
		/// <param name="bApplied">Whether the expression is applied or an argument.</param>
		/// <param name="bArgument">Whether the expression is an argument.</param>
		private void Write(StringBuilder oText, bool bAbbreviate, bool bLatex, bool bApplied, bool bArgument)
		{
			string sName = bAbbreviate ? Name() : null;
			if (sName != null)
			{
				if (bLatex && (sName[0] < '0' || sName[0] > '9'))
					sName = "\\mathrm{" + rLatexSpecialCharacters.Replace(sName, "\\$0").Replace("~",
						"\\mbox{\\textasciitilde}").Replace("^", "\\mbox{\\textasciicircum}") + "}";
				oText.Append(sName);
				return;
			}
			bool bParenthesize = oBody != null ? bApplied : oFunction != null && bArgument;
			if (bParenthesize)
				oText.Append('(');
			if (oFunction != null)
			{
				oFunction.Write(oText, bAbbreviate, bLatex, true, false);
				oText.Append(bLatex ? "\\; " : " ");
				oArgument.Write(oText, bAbbreviate, bLatex, true, true);
			}
			else if (oBody != null)
			{
				// Directly nested functions share one lambda, unless the inner one has a name.
				oText.Append(bLatex ? "\\lambda " : "\\");
				Expression oInner = this;
				do
				{
					oText.Append(oInner.cVariable);
					oInner = oInner.oBody;
				}
				while (oInner.oBody != null && (!bAbbreviate || oInner.Name() == null));
				oText.Append('.');
				oInner.Write(oText, bAbbreviate, bLatex, false, false);
			}
			else
				oText.Append(cVariable);
			if (bParenthesize)
				oText.Append(')');
		}

		private string Text(bool bAbbreviate, bool bLatex)
		{
			StringBuilder oText = new StringBuilder();
			Write(oText, bAbbreviate, bLatex, false, false);
			return oText.ToString();
		}

		/// <summary>
		/// The expression in plain text.
		/// </summary>
		public override string ToString()
		{
			return Text(false, false);
		}

		/// <summary>
		/// The plain text with named functions and numbers written by name.
		/// </summary>
		public string Abbreviation
		{
			get
			{
				return Text(true, false);
			}
		}

		/// <summary>
		/// The expression as LaTeX, for a row of an eqnarray.
		/// </summary>
		public string FullLatex
		{
			get
			{
				return Text(false, true);
			}
		}

		/// <summary>
		/// The LaTeX with named functions and numbers written by name.
		/// </summary>
		public string LatexAbbreviation
		{
			get
			{
				return Text(true, true);
			}
		}

		/// <summary>
		/// The number of occurrences of variables, function arguments not counted.
		/// </summary>
		public int IdentifierCount
		{
			get
			{
				if (oBody != null)
					return oBody.IdentifierCount;
				if (oFunction != null)
					return oFunction.IdentifierCount + oArgument.IdentifierCount;
				return 1;
			}
		}

		/// <summary>
		/// The number of functions, one an argument.
		/// </summary>
		public int LambdaCount
		{
			get
			{
				if (oBody != null)
					return oBody.LambdaCount + 1;
				if (oFunction != null)
					return oFunction.LambdaCount + oArgument.LambdaCount;
				return 0;
			}
		}

		/// <summary>
		/// The deepest nesting of functions.
		/// </summary>
		public int FunctionDepth
		{
			get
			{
				if (oBody != null)
					return oBody.FunctionDepth + 1;
				if (oFunction != null)
					return Math.Max(oFunction.FunctionDepth, oArgument.FunctionDepth);
				return 0;
			}
		}
	}
}
