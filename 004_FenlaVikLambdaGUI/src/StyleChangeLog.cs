/*
 * Records style ranges over text and keeps their positions in step with later edits. AddChange
 * appends an entry, and TextAdded and TextRemoved then shift or clip every stored range against
 * one insertion or deletion. Entries are structs held boxed in an ArrayList, so each one is copied
 * out, adjusted and stored back.
 */
namespace FenlaVik.Lambda.GUI {
    internal class StyleChangeLog {
        public void TextRemoved(int nDelStart, int nLength) {
            int nDelEnd = nDelStart + nLength;

            for (int i = 0; i < m_arrChanges.Count; i++) {
                StyleChange change = (StyleChange)m_arrChanges[i];
                int nStart = change.nStartPos;
                int nEnd = change.nEndPos;
                int nNewStart = -1;
                int nNewEnd = -1;

                // For the start, a deletion crossing it moves it to the deletion point, one
                // beginning inside keeps it, and one wholly before shifts it back. For example,
                // range [10,20) with 8..13 deleted gets start 8.
                if (nDelStart < nStart && nDelEnd > nStart) {
                    nNewStart = nDelStart;
                }
                if (nDelStart >= nStart) {
                    nNewStart = nStart;
                }
                if (nDelEnd <= nStart) {
                    nNewStart = nStart - nLength;
                }
                // The end is clipped the same way: deleting 8..13 gives end 15, deleting 18..23
                // gives 18, and a deletion after 20 leaves it.
                if (nDelEnd <= nEnd) {
                    nNewEnd = nEnd - nLength;
                }
                if (nDelStart >= nEnd) {
                    nNewEnd = nEnd;
                }
                if (nDelStart < nEnd && nDelEnd > nEnd) {
                    nNewEnd = nDelStart;
                }

                change.nStartPos = nNewStart;
                change.nEndPos = nNewEnd;
                // The write-back is needed because the cast produced a copy of the boxed struct.
                m_arrChanges[i] = change;
            }
        }


        public void TextAdded(int nInsertPos, int nLength) {
            for (int i = 0; i < m_arrChanges.Count; i++) {
                StyleChange change = (StyleChange)m_arrChanges[i];
                int nStart = change.nStartPos;
                int nEnd = change.nEndPos;
                int nNewStart;
                int nNewEnd;

                // An insertion at the start shifts the whole range, and one at the end does not
                // grow it. An insertion inside extends it: [10,20) plus 4 at 15 becomes [10,24).
                if (nInsertPos <= nStart) {
                    nNewStart = nStart + nLength;
                    nNewEnd = nEnd + nLength;
                }
                else if (nInsertPos >= nEnd) {
                    nNewStart = nStart;
                    nNewEnd = nEnd;
                }
                else {
                    nNewStart = nStart;
                    nNewEnd = nEnd + nLength;
                }

                change.nStartPos = nNewStart;
                change.nEndPos = nNewEnd;
                m_arrChanges[i] = change;
            }
        }


        public void AddChange(int nStartPos, int nEndPos, FenlaVik.Lambda.Semantics.Style style, FenlaVik.Lambda.Semantics.Style mask) {
            StyleChange change;
            change.nStartPos = nStartPos;
            change.nEndPos = nEndPos;
            change.style = (byte)style;
            change.mask = (byte)mask;
            m_arrChanges.Add(change);
        }


        struct StyleChange {
            public int nStartPos;
            public int nEndPos;
            public byte style;
            public byte mask;
        }

        System.Collections.ArrayList m_arrChanges = new System.Collections.ArrayList();
    }
}
