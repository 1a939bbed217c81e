using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace XMAT
{
    /// <summary>
    /// 名前付きセマフォ(System.Threading.Semaphore)
    /// </summary>
    /// <remarks>
    /// Under Mono a named Semaphore is seen only by the process that made it, so there the same
    /// count is kept across processes with locked files in a folder named after the semaphore:
    /// one file per slot, locked while a process holds that slot, and one file per process that
    /// opened the semaphore. The locks end with the process, as a semaphore handle does.
    /// </remarks>
    internal class SemaphoreHelper
    {
        /// <summary>
        /// セマフォ(Windows)
        /// </summary>
        private readonly Semaphore semaphore;

        /// <summary>
        /// セマフォのフォルダ(Mono)
        /// </summary>
        private readonly string directoryPath;

        /// <summary>
        /// セマフォの最大数(Mono)
        /// </summary>
        private readonly int maximumCount;

        /// <summary>
        /// このプロセスがセマフォを開いている印(Mono)
        /// </summary>
        private readonly FileStream handleStream;

        /// <summary>
        /// このプロセスが獲得しているスロット(Mono)
        /// </summary>
        private readonly Dictionary<int, FileStream> heldSlots = new Dictionary<int, FileStream>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="initialCount">初期の空き数</param>
        /// <param name="maximumCount">最大数</param>
        /// <param name="name">セマフォ名</param>
        public SemaphoreHelper(int initialCount, int maximumCount, string name)
        {
            bool createdNew;
            if (Type.GetType("Mono.Runtime") == null)
            {
                this.semaphore = new Semaphore(initialCount, maximumCount, name, out createdNew);
                this.IsNewCreate = createdNew;
                return;
            }

            this.maximumCount = maximumCount;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            this.directoryPath = Path.Combine(Path.Combine(Path.GetTempPath(), "SemaphoreHelper"), name);
            Directory.CreateDirectory(this.directoryPath);

            // 他のプロセスが開いているか(ロックできない印があるか)を調べる
            createdNew = true;
            string ownHandlePath = Path.Combine(this.directoryPath, "h" + Process.GetCurrentProcess().Id);
            foreach (string handlePath in Directory.GetFiles(this.directoryPath, "h*"))
            {
                if (handlePath == ownHandlePath)
                {
                    continue;
                }
                FileStream stream = this.tryLock(handlePath);
                if (stream == null)
                {
                    createdNew = false;
                }
                else
                {
                    // 終了したプロセスの印
                    stream.Close();
                    File.Delete(handlePath);
                }
            }
            this.handleStream = this.tryLock(ownHandlePath);
            this.IsNewCreate = createdNew;

            // 初期の空き数を超える分は作成したプロセスが獲得しておく
            if (createdNew)
            {
                for (int i = initialCount; i < maximumCount; i++)
                {
                    this.WaitOne(0);
                }
            }
        }

        /// <summary>
        /// セマフォを新しく作成したか
        /// </summary>
        public bool IsNewCreate { get; private set; }

        /// <summary>
        /// スロットを1つ獲得する
        /// </summary>
        /// <param name="millisecondsTimeout">待ち時間(ミリ秒)</param>
        /// <returns>true:獲得した/false:タイムアウト</returns>
        public bool WaitOne(int millisecondsTimeout)
        {
            if (this.semaphore != null)
            {
                return this.semaphore.WaitOne(millisecondsTimeout);
            }

            Stopwatch stopwatch = Stopwatch.StartNew();
            while (true)
            {
                for (int slot = 0; slot < this.maximumCount; slot++)
                {
                    // A slot this process holds is never opened again: closing a second stream
                    // on it would drop this process's lock.
                    if (this.heldSlots.ContainsKey(slot))
                    {
                        continue;
                    }
                    FileStream stream = this.tryLock(Path.Combine(this.directoryPath, "s" + slot));
                    if (stream != null)
                    {
                        this.heldSlots.Add(slot, stream);
                        return true;
                    }
                }
                if (stopwatch.ElapsedMilliseconds >= millisecondsTimeout)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 獲得したスロットを1つ解放する
        /// </summary>
        public void Release()
        {
            if (this.semaphore != null)
            {
                this.semaphore.Release();
                return;
            }

            // As Semaphore.Release does when no slot is taken.
            if (this.heldSlots.Count == 0)
            {
                throw new SemaphoreFullException();
            }
            foreach (int slot in this.heldSlots.Keys)
            {
                this.heldSlots[slot].Close();
                this.heldSlots.Remove(slot);
                break;
            }
        }

        /// <summary>
        /// ファイルを開いてロックする
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <returns>ロックしたストリーム、他のプロセスがロックしている場合はnull</returns>
        private FileStream tryLock(string path)
        {
            FileStream stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
            try
            {
                stream.Lock(0, 1);
                return stream;
            }
            catch (IOException)
            {
                stream.Close();
                return null;
            }
        }
    }
}
