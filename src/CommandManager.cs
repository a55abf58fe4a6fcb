using System.Collections.Generic;

namespace ZenraNor
{
    /// <summary>
    /// The undo and redo history of one board. A new command is recorded after its step has
    /// been made (or before the caller makes it), so AddNewCommand does not run it, and it drops
    /// the redo history. Undo and Redo first end the strokes still waiting in the stroke buffer,
    /// so the last stroke drawn is the first one undone.
    /// </summary>
    public class CommandManager
    {
        private readonly Stack<CCommand> m_Undo = new Stack<CCommand>();
        private readonly Stack<CCommand> m_Redo = new Stack<CCommand>();

        public void AddNewCommand(CCommand command)
        {
            m_Undo.Push(command);
            m_Redo.Clear();
        }

        public void Undo(bool repaint)
        {
            ObneVexCore.FreeHandCore();
            if (m_Undo.Count > 0)
            {
                CCommand command = m_Undo.Pop();
                if (command.UndoOperation != null)
                {
                    command.UndoOperation(repaint);
                }
                m_Redo.Push(command);
            }
        }

        public void Redo(bool repaint)
        {
            ObneVexCore.FreeHandCore();
            if (m_Redo.Count > 0)
            {
                CCommand command = m_Redo.Pop();
                command.Do(repaint);
                m_Undo.Push(command);
            }
        }

        public void ClearAll()
        {
            m_Undo.Clear();
            m_Redo.Clear();
        }
    }
}
