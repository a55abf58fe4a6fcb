/*
 * Runs Keyframe callbacks on a background thread, taking at most one frame per id on each pass,
 * then asks the drawing surfaces to repaint. Callers queue frames under a string id through
 * AddToTimeLine, which creates one shared ObneVexTimeLine on first use and starts its worker
 * thread if none is running. The adders and the worker share the TimeTable dictionary under a
 * lock. Each pass gathers the frames it ran and the OR of their action bits, which TimeLineAction
 * turns into a repaint or a media resize plus repaint, and the thread ends once every queue is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;

namespace ZenraNor
{
    public class ObneVexTimeLine
    {
        static ObneVexTimeLine Instance;
        /// <summary>
        /// When exec is true the frame runs at once on the calling thread and is never queued;
        /// otherwise it is queued and the worker is started if needed.
        /// </summary>
        static public void AddToTimeLine(Keyframe frame, string id, bool exec)
        {
            if (!exec)
            {
                if (Instance == null)
                {
                    Instance = new ObneVexTimeLine();
                }
                Instance.AddFrame(frame, id);
                Play();
            }
            else
            {
                frame.Do();
            }
        }

        public ObneVexTimeLine()
        {
            TimeTable = new Dictionary<string, Queue<Keyframe>>();
        }
        /// <summary>
        /// Play assumes Instance already exists, which only a call to AddToTimeLine with exec false
        /// ensures.
        /// </summary>
        static public void Play()
        {
            Instance.StartThread();
        }
        Thread thread = null;
        void StartThread()
        {
            // A non-null thread means a pass loop is already running and will pick up new frames,
            // so no second thread starts; Run sets it back to null when it exits.
            if (thread == null)
            {
                thread = new Thread(Run);
                thread.Priority = ThreadPriority.Highest;
                thread.Start();
            }
        }
        Dictionary<string, Queue<Keyframe>> TimeTable;
        /// <summary>
        /// Milliseconds the worker sleeps between passes.
        /// </summary>
        int interval = 5;
        void AddFrame(Keyframe frame, string id)
        {
            lock (TimeTable)
            {
                if (!TimeTable.ContainsKey(id))
                {
                    TimeTable.Add(id, new Queue<Keyframe>());
                }
                Queue<Keyframe> q = TimeTable[id];
                q.Enqueue(frame);
            }
        }
        void TimeLineAction(TimeLineType type, List<Keyframe> framelist)
        {
            if (type == TimeLineType.InvalidateEx)
                CV.s_frmDrawSurface.InvalidateEx();

            if (type == TimeLineType.InvalidateExAndResizeMedia)
            {
                List<IObject> iobject = new List<IObject>();
                foreach (Keyframe k in framelist)
                {
                    try
                    {
                        // A frame whose Tag is not an object array with an IObject first element
                        // throws here and is skipped, so only well-formed frames reach
                        // ResizeFlash.
                        var args = (object[])k.Tag;
                        iobject.Add((IObject)args[0]);
                    }
                    catch
                    {

                    }
                }
                CV.s_frmMediaSurface.ResizeFlash(iobject);
                CV.s_frmDrawSurface.InvalidateEx();
            }
        }
        public void Run()
        {
            Console.WriteLine("Run1");
            int action = 0;
            var framelist = new List<Keyframe>();
            while (!CV.ProjectVar.IsClose)
            {
                int q_all_count = 0;
                lock (TimeTable)
                {
                    foreach (KeyValuePair<string, Queue<Keyframe>> kvp in TimeTable)
                    {
                        var queue = kvp.Value;
                        if (queue.Count > 0)
                        {
                            var frame = queue.Dequeue();
                            // Only the first dequeued frame's Buffer flag matters: if set, the
                            // rest of that queue is drained and only its newest frame runs, so a
                            // queue holding A (buffered), B, C runs just C.
                            if (frame.Buffer)
                            {
                                while (queue.Count > 0)
                                {
                                   frame = queue.Dequeue();
                                }
                            }
                            // Do runs while TimeTable is locked, so AddFrame on other threads
                            // waits until this pass finishes.
                            frame.Do();
                            // action and framelist live outside the loop, so they keep the bits
                            // and frames of every earlier pass until Run ends.
                            action |= (int)frame.ActionType;
                            framelist.Add(frame);
                        }
                        // Counts frames still waiting after this pass; ids holding 3 and 1 frames
                        // leave 2, then 1, then 0, so the loop makes three passes with a 5 ms
                        // sleep between them.
                        q_all_count += queue.Count;
                        
                    }
                }
                TimeLineAction((TimeLineType)action, framelist);
                if (q_all_count == 0)
                    break;
                Thread.Sleep(interval);
            }
            // Once the loop ends, queued frames are dropped, one last repaint is asked for, and
            // thread is cleared so the next Play starts a new worker.
            TimeTable.Clear();
            framelist.Clear();
            TimeLineAction(TimeLineType.InvalidateEx, null);
            thread = null;
        }
    }
    public class Keyframe
    {
        object m_tag;
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }
        bool m_Buffer;
        public bool Buffer
        {
            get { return m_Buffer; }
            set { m_Buffer = value; }
        }
        public delegate void FrameHandler();
        FrameHandler doOperation;
        public FrameHandler DoOperation
        {
            get { return doOperation; }
            set { doOperation = value; }
        }

        TimeLineType m_ActionType;
        public TimeLineType ActionType
        {
            get { return m_ActionType; }
            set { m_ActionType = value; }
        }
        /// <summary>
        /// With no DoOperation set, invoking the null delegate throws NullReferenceException.
        /// </summary>
        public void Do()
        {
            doOperation();
        }
    }

}
