/*
 * Records text edits and style changes to an equation in two ten-slot ring buffers, one for undo
 * and one for redo. InitBuffer must run first, because it allocates both rings and snapshots the
 * current text and styles. AddAction pushes each change. Undo and Redo apply its inverse through
 * UndoRedo and move the inverted record to the other ring. Every step refreshes the snapshot that
 * the next record is copied from.
 */
using System;
using System.Windows.Forms;

using FenlaVik.Lambda.Semantics;

namespace FenlaVik.Lambda.GUI
{
    /// <summary>
    /// Has a circular array of actions. As new actions are added, the oldest
    /// ones get overwritten.
    /// </summary>
    internal class UndoBuffer
    {
        // types
        private struct Action
        {
            public ActionType type;
            public int nStartPos;
            public int nLen;
            /// <summary>
            /// Holds the text and style bytes of the affected range: the old content for Delete and
            /// StyleChange, and the inserted content for Insert.
            /// </summary>
            public char[] arrTextChange;
            public byte[] arrStyleChange;
        }

        public enum ActionType
        {
            Insert,
            Delete,
            StyleChange
        }

        // membre vars
        private Action[] m_arrUndo = null;
        private Action[] m_arrRedo = null;
        /// <summary>
        /// Top indexes the newest entry, and the count, clamped to capacity, says how many entries
        /// at and below it are valid. Before InitBuffer the counts are -1, so CanUndo and CanRedo
        /// report false.
        /// </summary>
        private int m_nUndoTop = -1;
        private int m_nUndoCount = -1;
        private int m_nRedoTop = -1;
        private int m_nRedoCount = -1;
        private char[] m_arrTextCur = null;
        private byte[] m_arrStyleCur = null;
        private const int m_nCapacity = 10;

        public void InitBuffer(string strEquation, StyleArray arrStyles)
        {
            m_arrUndo = new Action[m_nCapacity];
            m_arrRedo = new Action[m_nCapacity];

            m_nUndoTop = -1;
            m_nRedoTop = -1;
            m_nUndoCount = 0;
            m_nRedoCount = 0;

            m_arrTextCur = strEquation.ToCharArray();
            m_arrStyleCur = arrStyles.ToByteArray(0, arrStyles.Count);
        }

        public void AddAction(ActionType type, int nStartPos, int nLength,
            string strNewText, StyleArray arrNewStyles)
        {
            Action action;

            action.type = type;
            action.nStartPos = nStartPos;
            action.nLen = nLength;
            action.arrStyleChange = new byte[nLength];
            action.arrTextChange = new char[nLength];

            // These copies read the snapshot taken before the edit, because the deleted or
            // restyled range exists only there.
            if(type == ActionType.Delete || type == ActionType.StyleChange)
            {
                // get old styles for deletion or style change
                Array.Copy(m_arrStyleCur, nStartPos, action.arrStyleChange, 0, nLength);
                Array.Copy(m_arrTextCur, nStartPos, action.arrTextChange, 0, nLength);
            }
            else
            {
                // get new styles for insertion
                action.arrStyleChange = arrNewStyles.ToByteArray(nStartPos, nStartPos+nLength);
                strNewText.CopyTo(nStartPos, action.arrTextChange, 0, nLength);
            }

            m_arrTextCur = strNewText.ToCharArray();
            m_arrStyleCur = arrNewStyles.ToByteArray(0, arrNewStyles.Count);

            // increment undo array top
            m_nUndoTop = (m_nUndoTop + 1) % m_nCapacity;
            m_nUndoCount = Math.Min(m_nUndoCount + 1, m_nCapacity);

            // clear all redo on addition of new undo item
            m_nRedoCount = 0;
            m_nRedoTop = -1;

            // set the action
            m_arrUndo[m_nUndoTop] = action;
        }

        public void Undo(out string strText, StyleArray arrStyles, out int nCaretPos)
        {
            // Callers must check CanUndo first, because this reads whatever slot top points to.
            Action action = m_arrUndo[m_nUndoTop];
            UndoRedo(ref action, out strText, arrStyles);

            m_nRedoTop = (m_nRedoTop + 1) % m_nCapacity;
            m_nRedoCount = Math.Min(m_nRedoCount + 1, m_nCapacity);
            m_arrRedo[m_nRedoTop] = action;

            // Adding capacity before the modulo wraps top from 0 to 9 instead of letting it go
            // negative.
            m_nUndoTop = (m_nUndoTop - 1 + m_nCapacity) % m_nCapacity;
            m_nUndoCount--;

            nCaretPos = action.nStartPos;
        }

        public void Redo(out string strText, StyleArray arrStyles, out int nCaretPos)
        {
            Action action = m_arrRedo[m_nRedoTop];
            UndoRedo(ref action, out strText, arrStyles);

            m_nUndoTop = (m_nUndoTop + 1) % m_nCapacity;
            m_nUndoCount = Math.Min(m_nUndoCount + 1, m_nCapacity);
            m_arrUndo[m_nUndoTop] = action;

            m_nRedoTop = (m_nRedoTop - 1 + m_nCapacity) % m_nCapacity;
            m_nRedoCount--;

            nCaretPos = action.nStartPos;
        }

        public bool CanUndo { get { return m_nUndoCount > 0; } }
        public bool CanRedo { get { return m_nRedoCount > 0; } }

        /// <summary>
        /// Applies the stored action in reverse and flips its type, so the same record, pushed to
        /// the other ring, re-applies the change later. Example: inserting "c" into "ab" at 2
        /// stores Insert(2,1,"c"). Undo removes it to give "ab" and stores Delete, and Redo
        /// reinserts "c" and stores Insert again. arrStyles is edited in place, so it must match
        /// the current state.
        /// </summary>
        private void UndoRedo(ref Action action, out string strText, StyleArray arrStyles)
        {
            strText = new string(m_arrTextCur);
            if(action.type == ActionType.Delete)
            {
                action.type = ActionType.Insert;
                strText = strText.Insert(action.nStartPos, new string(action.arrTextChange));
                arrStyles.InsertAt(action.nStartPos, action.arrStyleChange);
            }
            else if(action.type == ActionType.Insert)
            {
                action.type = ActionType.Delete;
                strText = strText.Remove(action.nStartPos, action.nLen);
                arrStyles.DeleteAt(action.nStartPos, action.nLen);
            }
            else
            {
                // swap the style change and current array of styles
                // affected in the range action.nStartPos, action.nLen+action.nStartPos
                byte[] tempStyles = arrStyles.ToByteArray(action.nStartPos, action.nLen+action.nStartPos);
                arrStyles.FromByteArray(action.nStartPos, action.arrStyleChange);
                action.arrStyleChange = tempStyles;
            }

            // update current text and styles
            m_arrTextCur = strText.ToCharArray();
            m_arrStyleCur = arrStyles.ToByteArray(0, arrStyles.Count);
        }
    }
}
