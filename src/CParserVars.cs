using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZenraNor
{
    /// <summary>
    /// The interpreter of an object's action script (ActionCommand). The object's ExecuteCommandThread
    /// resets the fields, fills MyShapes with the board's named objects and hands the script to
    /// parseAction one line at a time; it replays a collected for body forStep - 1 times and runs a
    /// collected while body as long as checkCond / checkCondStr answer true.
    /// <para>One statement a line, keywords in any case; a name ending in $ is a string.</para>
    /// <para>name = expr, name$ = expr, dim a[n], dim a$[n], a[i] = expr (arrays count from 0);
    /// expressions: numbers, "text", variables, a[i], + - * / %, ( ); + joins when one side is text.</para>
    /// <para>if cond [then] / else / end if (16 levels); for v = a to b [step s] / next (not nested);
    /// while cond / end while (not nested, may stand in a for body); cond is expr op expr with op one
    /// of = == != &lt;&gt; &lt; &gt; &lt;= &gt;= and no comma.</para>
    /// <para>sleep n (whole seconds); tween on / tween off; show obj, hide obj, move obj, x, y,
    /// resize obj, w, h, rotate obj, degrees, where obj is an object's name or a string expression
    /// naming one.</para>
    /// </summary>
    public class CParserVars
    {
        /// <summary>The steps of one tween on the board's timeline.</summary>
        private const int TweenSteps = 100;

        private static readonly Regex Assignment = new Regex(@"^[\p{L}_][\p{L}\p{Nd}_]*\$?\s*(\[.*\])?\s*=(?!=)");

        private readonly IObject m_owner;
        private int m_errorline;
        private string m_forVar;
        private double m_forBy;
        private string m_src;
        private int m_pos;

        /// <summary>
        /// Raised for a bad line; parseAction and the condition checks turn it into error.
        /// </summary>
        private class ScriptException : Exception
        {
            public ScriptException(string message) : base(message) { }
        }

        /// <param name="owner">The object whose script this runs.</param>
        public CParserVars(IObject owner)
        {
            m_owner = owner;
        }

        public Dictionary<string, double> Vars { get; } = new Dictionary<string, double>();
        public Dictionary<string, string> StrVars { get; } = new Dictionary<string, string>();
        public Dictionary<string, double[]> IntArray { get; } = new Dictionary<string, double[]>();
        public Dictionary<string, string[]> StrArray { get; } = new Dictionary<string, string[]>();
        /// <summary>The board's named objects by name, filled by the caller before a run.</summary>
        public Dictionary<string, IObject> MyShapes { get; } = new Dictionary<string, IObject>();

        /// <summary>
        /// script[k] holds the lines that opened the if block at depth k + 1 (its if, then its
        /// else). The caller makes it before each run.
        /// </summary>
        public List<string>[] script;
        /// <summary>0 while lines run; otherwise the if depth whose branch is being skipped.</summary>
        public int scnt;
        /// <summary>The if depth.</summary>
        public int step;
        /// <summary>The passes of the for loop being read; the first one runs as it is read.</summary>
        public int forStep;
        /// <summary>A for body is being read (and run once).</summary>
        public bool forMode;
        /// <summary>The for body in actionListFor is ready for its other passes.</summary>
        public bool executeFor;
        /// <summary>The for body, ending with its next line, which steps the loop variable.</summary>
        public List<string> actionListFor = new List<string>();
        /// <summary>A while body is being read.</summary>
        public bool whileMode;
        /// <summary>The while condition and its kind: "expression,str" or "expression,num".</summary>
        public string whileCond;
        public bool whileResult;
        /// <summary>The while body in actionListWhile is ready to run.</summary>
        public bool executeWhile;
        public List<string> actionListWhile = new List<string>();
        /// <summary>An if block is open.</summary>
        public bool ifMode;
        /// <summary>The value of the last if condition tested.</summary>
        public bool ifResult;
        /// <summary>Object actions glide on the board's timeline instead of jumping.</summary>
        public bool tweenMode;
        /// <summary>The seconds of the last sleep.</summary>
        public int ActionCommandSleepSecond;
        /// <summary>
        /// running from the start of a run; interrupted by an error or when the page is left
        /// (ShapeList.OnLeave), which passes over every later line and ends the loops.
        /// </summary>
        public state staus;
        /// <summary>A line failed; every later line of the run is passed over.</summary>
        public bool error;

        /// <summary>
        /// The number of the line being read, counted by the caller until error is set. Setting it to
        /// 0 starts a run: error is cleared, staus is running and the owner's ExecScriptLine is -1.
        /// </summary>
        public int errorline
        {
            get { return m_errorline; }
            set
            {
                m_errorline = value;
                if (value == 0)
                {
                    error = false;
                    staus = state.running;
                    m_owner.ExecScriptLine = -1;
                }
            }
        }

        /// <summary>
        /// Reads one line: collects it into an open while or for body, follows if / else / end if,
        /// or runs it. A line that is not of the language sets error.
        /// </summary>
        /// <param name="board">The board the script runs on; its objects come from MyShapes.</param>
        public void parseAction(CBoard board, string line)
        {
            if (error || staus == state.interrupted)
                return;
            line = (line ?? "").Trim();
            int w = 0;
            while (w < line.Length && char.IsLetter(line[w]))
                w++;
            string word = line.Substring(0, w).ToLowerInvariant();
            string rest = line.Substring(w).Trim();
            bool assign = Assignment.IsMatch(line);
            if (assign)
                word = "";
            try
            {
                if (whileMode)
                {
                    if (forMode)
                        actionListFor.Add(line);
                    if (word == "end" && rest.ToLowerInvariant() == "while")
                    {
                        whileMode = false;
                        executeWhile = true;
                    }
                    else if (word == "while" || word == "for")
                        throw new ScriptException("a loop inside a while loop");
                    else
                        actionListWhile.Add(line);
                    return;
                }
                // While executeWhile is set the caller is running a while body: its lines are
                // already in the for body.
                if (forMode && !executeWhile)
                {
                    actionListFor.Add(line);
                    if (word == "next")
                    {
                        forMode = false;
                        executeFor = true;
                        Vars[m_forVar] += m_forBy;
                        return;
                    }
                    if (word == "for")
                        throw new ScriptException("a for loop inside a for loop");
                    if (forStep < 1)
                        return;
                }
                if (line.Length == 0)
                    return;
                if (word == "if")
                {
                    if (step >= 16)
                        throw new ScriptException("more than 16 nested ifs");
                    script[step].Clear();
                    script[step].Add(line);
                    step++;
                    ifMode = true;
                    if (scnt == 0)
                    {
                        string cond = Regex.Replace(rest, @"\s+then$", "", RegexOptions.IgnoreCase);
                        ifResult = Compare(cond, IsText(cond));
                        if (!ifResult)
                            scnt = step;
                    }
                    return;
                }
                if (word == "else" && rest.Length == 0)
                {
                    if (step == 0 || script[step - 1].Count != 1)
                        throw new ScriptException("else without if");
                    script[step - 1].Add(line);
                    if (scnt == 0)
                        scnt = step;
                    else if (scnt == step)
                        scnt = 0;
                    return;
                }
                if (word == "end" && rest.ToLowerInvariant() == "if")
                {
                    if (step == 0)
                        throw new ScriptException("end if without if");
                    step--;
                    script[step].Clear();
                    if (scnt > step)
                        scnt = 0;
                    ifMode = step > 0;
                    return;
                }
                if (scnt > 0)
                    return;
                Run(word, rest, line);
            }
            catch (ScriptException e)
            {
                Fail(e.Message, line);
            }
        }

        /// <summary>
        /// Tests "expression op expression" on numbers. False once error is set or the run is
        /// interrupted, or when the condition is bad (which sets error).
        /// </summary>
        public bool checkCond(string cond)
        {
            return Check(cond, false);
        }

        /// <summary>
        /// Tests "expression op expression" on text (ordinal order), as checkCond does on numbers.
        /// </summary>
        public bool checkCondStr(string cond)
        {
            return Check(cond, true);
        }

        private bool Check(string cond, bool text)
        {
            if (error || staus == state.interrupted)
                return false;
            try
            {
                return Compare(cond, text);
            }
            catch (ScriptException e)
            {
                Fail(e.Message, cond);
                return false;
            }
        }

        private void Fail(string why, string line)
        {
            error = true;
            staus = state.interrupted;
            m_owner.ExecScriptLine = m_errorline;
            Console.WriteLine("Action script of " + m_owner.Name + ", line " + m_errorline + ": " + why + ": " + line);
        }

        /// <summary>Runs a statement that is not part of an if.</summary>
        private void Run(string word, string rest, string line)
        {
            if (word.Length == 0)
            {
                Begin(line);
                string name = Name();
                int index = Accept("[") ? Index() : -1;
                Expect("=");
                object value = Sum();
                End();
                Store(name, index, value);
                return;
            }
            switch (word)
            {
                case "dim":
                    Begin(rest);
                    string array = Name();
                    Expect("[");
                    double size = Number(Sum());
                    Expect("]");
                    End();
                    if (size < 0)
                        throw new ScriptException("a negative size");
                    if (array.EndsWith("$"))
                    {
                        string[] texts = new string[(int)size];
                        for (int i = 0; i < texts.Length; i++)
                            texts[i] = "";
                        StrArray[array] = texts;
                    }
                    else
                        IntArray[array] = new double[(int)size];
                    return;
                case "for":
                    Begin(rest);
                    string v = Name();
                    Expect("=");
                    double from = Number(Sum());
                    Word("to");
                    double to = Number(Sum());
                    double by = AcceptWord("step") ? Number(Sum()) : 1;
                    End();
                    if (v.EndsWith("$") || by == 0)
                        throw new ScriptException("a bad for");
                    Vars[v] = from;
                    m_forVar = v;
                    m_forBy = by;
                    forStep = Math.Max(0, (int)Math.Floor((to - from) / by) + 1);
                    forMode = true;
                    actionListFor.Clear();
                    return;
                case "next":
                    if (!executeFor)
                        throw new ScriptException("next without for");
                    Vars[m_forVar] += m_forBy;
                    return;
                case "while":
                    if (rest.IndexOf(',') >= 0)
                        throw new ScriptException("a comma in a condition");
                    string kind = IsText(rest) ? "str" : "num";
                    whileResult = Compare(rest, kind == "str");
                    whileCond = rest + "," + kind;
                    whileMode = true;
                    actionListWhile.Clear();
                    return;
                case "sleep":
                    Begin(rest);
                    double seconds = Number(Sum());
                    End();
                    if (seconds < 0)
                        throw new ScriptException("a negative sleep");
                    ActionCommandSleepSecond = (int)seconds;
                    Thread.Sleep(ActionCommandSleepSecond * 1000);
                    return;
                case "tween":
                    if (!Regex.IsMatch(rest, "^(on|off)$", RegexOptions.IgnoreCase))
                        throw new ScriptException("tween takes on or off");
                    tweenMode = rest.ToLowerInvariant() == "on";
                    return;
            }
            List<string> args = Split(rest);
            int count = word == "show" || word == "hide" ? 1 : word == "rotate" ? 2 : word == "move" || word == "resize" ? 3 : 0;
            if (count == 0)
                throw new ScriptException("not a statement");
            if (args.Count != count)
                throw new ScriptException(word + " takes " + count + " values");
            IObject obj = Shape(args[0]);
            float[] target = new float[count == 1 ? 1 : count - 1];
            for (int i = 1; i < count; i++)
            {
                Begin(args[i]);
                target[i - 1] = (float)Number(Sum());
                End();
            }
            if (count == 1)
                Act(obj, o => new[] { o.Alpha }, (o, a) => o.Alpha = a[0], word == "show" ? 1f : 0f);
            else if (word == "rotate")
                Act(obj, o => new[] { o.Rotation }, (o, a) => o.Rotation = a[0], target);
            else if (word == "move")
                Act(obj, o => new float[] { o.Bound.X, o.Bound.Y }, (o, a) => o.Bound = new Rectangle(Round(a[0]), Round(a[1]), o.Bound.Width, o.Bound.Height), target);
            else
                Act(obj, o => new float[] { o.Bound.Width, o.Bound.Height }, (o, a) => o.Bound = new Rectangle(o.Bound.X, o.Bound.Y, Round(a[0]), Round(a[1])), target);
        }

        private static int Round(float f)
        {
            return (int)Math.Round(f);
        }

        /// <summary>
        /// Sets an object's values: at once, then repaints; or, in tween mode, in TweenSteps frames
        /// queued on the board's timeline under the object's id, starting from the values the object
        /// has when its first frame runs. The script goes on while the frames play.
        /// </summary>
        private void Act(IObject obj, Func<IObject, float[]> get, Action<IObject, float[]> set, params float[] to)
        {
            int n = tweenMode ? TweenSteps : 1;
            float[] from = null;
            for (int k = 1; k <= n; k++)
            {
                int f = k;
                Keyframe frame = new Keyframe();
                frame.Tag = new object[] { obj };
                frame.ActionType = obj.IsMedia ? TimeLineType.InvalidateExAndResizeMedia : TimeLineType.InvalidateEx;
                frame.DoOperation = delegate
                {
                    if (from == null)
                        from = get(obj);
                    float[] now = new float[to.Length];
                    for (int i = 0; i < now.Length; i++)
                        now[i] = from[i] + (to[i] - from[i]) * f / n;
                    set(obj, now);
                };
                ObneVexTimeLine.AddToTimeLine(frame, obj.ID ?? obj.Name, !tweenMode);
            }
            if (!tweenMode)
            {
                if (obj.IsMedia)
                    CV.s_frmMediaSurface.ResizeFlash(obj);
                CV.s_frmDrawSurface.InvalidateEx();
            }
        }

        /// <summary>The object named by the text, or by the value of the text as an expression.</summary>
        private IObject Shape(string text)
        {
            IObject obj;
            if (MyShapes.TryGetValue(text, out obj))
                return obj;
            try
            {
                Begin(text);
                object name = Sum();
                End();
                if (MyShapes.TryGetValue(Text(name), out obj))
                    return obj;
            }
            catch (ScriptException)
            {
            }
            throw new ScriptException("no object named " + text);
        }

        /// <summary>Splits at the commas that stand outside quotes and brackets.</summary>
        private static List<string> Split(string text)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ',';
                if (c == '"')
                    quoted = !quoted;
                else if (!quoted && (c == '(' || c == '['))
                    depth++;
                else if (!quoted && (c == ')' || c == ']'))
                    depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    parts.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            return parts;
        }

        private static bool IsText(string cond)
        {
            return cond.IndexOf('"') >= 0 || cond.IndexOf('$') >= 0;
        }

        private bool Compare(string cond, bool text)
        {
            Begin(cond);
            object a = Sum();
            string op = null;
            foreach (string o in new[] { "==", "!=", "<>", "<=", ">=", "=", "<", ">" })
            {
                if (Accept(o))
                {
                    op = o;
                    break;
                }
            }
            if (op == null)
                throw new ScriptException("a condition needs a comparison");
            object b = Sum();
            End();
            int c = text ? string.CompareOrdinal(Text(a), Text(b)) : Number(a).CompareTo(Number(b));
            switch (op)
            {
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                case ">=": return c >= 0;
                case "!=":
                case "<>": return c != 0;
                default: return c == 0;
            }
        }

        private void Store(string name, int index, object value)
        {
            bool text = name.EndsWith("$");
            if (!text && value is string)
                throw new ScriptException("text given to the number " + name);
            if (index < 0 && text)
                StrVars[name] = Text(value);
            else if (index < 0)
                Vars[name] = (double)value;
            else if (text)
                Element(StrArray, name, index)[index] = Text(value);
            else
                Element(IntArray, name, index)[index] = (double)value;
        }

        private static T[] Element<T>(Dictionary<string, T[]> arrays, string name, int index)
        {
            T[] array;
            if (!arrays.TryGetValue(name, out array))
                throw new ScriptException("no array " + name);
            if (index >= array.Length)
                throw new ScriptException(name + "[" + index + "] is outside the array");
            return array;
        }

        private static double Number(object v)
        {
            if (v is string)
                throw new ScriptException("text where a number belongs");
            return (double)v;
        }

        private static string Text(object v)
        {
            return v as string ?? ((double)v).ToString(CultureInfo.InvariantCulture);
        }

        // ---- the expression reader: Sum := Term {+|- Term}, Term := Unary {*|/|% Unary},
        // Unary := -Unary | number | "text" | ( Sum ) | name [ [ Sum ] ]

        private void Begin(string text)
        {
            m_src = text;
            m_pos = 0;
        }

        private void Blank()
        {
            while (m_pos < m_src.Length && char.IsWhiteSpace(m_src[m_pos]))
                m_pos++;
        }

        private bool Accept(string s)
        {
            Blank();
            if (string.CompareOrdinal(m_src, m_pos, s, 0, s.Length) != 0)
                return false;
            m_pos += s.Length;
            return true;
        }

        private void Expect(string s)
        {
            if (!Accept(s))
                throw new ScriptException(s + " expected");
        }

        private bool AcceptWord(string word)
        {
            Blank();
            int p = m_pos;
            string name = Name(false);
            if (name != null && name.ToLowerInvariant() == word)
                return true;
            m_pos = p;
            return false;
        }

        private void Word(string word)
        {
            if (!AcceptWord(word))
                throw new ScriptException(word + " expected");
        }

        private void End()
        {
            Blank();
            if (m_pos < m_src.Length)
                throw new ScriptException("unexpected " + m_src.Substring(m_pos));
        }

        private string Name(bool needed = true)
        {
            Blank();
            int p = m_pos;
            if (p < m_src.Length && (char.IsLetter(m_src[p]) || m_src[p] == '_'))
            {
                while (m_pos < m_src.Length && (char.IsLetterOrDigit(m_src[m_pos]) || m_src[m_pos] == '_'))
                    m_pos++;
                if (m_pos < m_src.Length && m_src[m_pos] == '$')
                    m_pos++;
                return m_src.Substring(p, m_pos - p);
            }
            if (needed)
                throw new ScriptException("a name expected");
            return null;
        }

        private int Index()
        {
            double i = Number(Sum());
            Expect("]");
            if (i < 0)
                throw new ScriptException("a negative index");
            return (int)i;
        }

        private object Sum()
        {
            object a = Term();
            while (true)
            {
                if (Accept("+"))
                {
                    object b = Term();
                    a = a is string || b is string ? (object)(Text(a) + Text(b)) : Number(a) + Number(b);
                }
                else if (Accept("-"))
                    a = Number(a) - Number(Term());
                else
                    return a;
            }
        }

        private object Term()
        {
            object a = Unary();
            while (true)
            {
                if (Accept("*"))
                    a = Number(a) * Number(Unary());
                else if (Accept("/"))
                    a = Number(a) / Number(Unary());
                else if (Accept("%"))
                    a = Number(a) % Number(Unary());
                else
                    return a;
            }
        }

        private object Unary()
        {
            if (Accept("-"))
                return -Number(Unary());
            if (Accept("("))
            {
                object v = Sum();
                Expect(")");
                return v;
            }
            if (Accept("\""))
            {
                int close = m_src.IndexOf('"', m_pos);
                if (close < 0)
                    throw new ScriptException("a text without its closing quote");
                string s = m_src.Substring(m_pos, close - m_pos);
                m_pos = close + 1;
                return s;
            }
            int p = m_pos;
            while (m_pos < m_src.Length && (char.IsDigit(m_src[m_pos]) || m_src[m_pos] == '.'))
                m_pos++;
            if (m_pos > p)
            {
                double d;
                if (!double.TryParse(m_src.Substring(p, m_pos - p), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out d))
                    throw new ScriptException("a bad number");
                return d;
            }
            string name = Name();
            bool text = name.EndsWith("$");
            if (Accept("["))
            {
                int index = Index();
                return text ? (object)Element(StrArray, name, index)[index] : Element(IntArray, name, index)[index];
            }
            if (text && StrVars.ContainsKey(name))
                return StrVars[name];
            if (!text && Vars.ContainsKey(name))
                return Vars[name];
            throw new ScriptException("no variable " + name);
        }
    }
}
