/*
 * Appends timestamped lines to daily log files under the working directory and removes old log
 * folders. Both writers share one static write lock, so concurrent calls append their lines one at
 * a time, and each writer creates its folder and file on first use. The folder name comes from the
 * date when the class is first used, but the file name uses the current date, so a run that
 * crosses midnight keeps writing into the first day's folder. Failures while writing or pruning
 * are swallowed rather than passed to the caller.
 */
using System;
using System.IO;
using System.Threading;

namespace WelleTia.Common
{
    public class LogHelper
    {
        /// <summary>
        /// Built once from the current directory and a month_day folder name when the class is
        /// initialized, and it does not change later in the run.
        /// </summary>
        public static string operationFilePath = string.Format("{0}\\Log\\operation\\{1}", Environment.CurrentDirectory, DateTime.Now.ToString("MM_dd")); //运行日志地址
        public static string monitoringFilePath = string.Format("{0}\\Log\\monitoring\\{1}", Environment.CurrentDirectory, DateTime.Now.ToString("MM_dd")); //监控日志

        /// <summary>
        /// 日志读写锁，保证日志输出按顺序
        /// </summary>
        private static ReaderWriterLockSlim LogWriteLock = new ReaderWriterLockSlim();


        /// <summary>
        /// 写入运行日志
        /// </summary>
        /// <param name="content"></param>
        public static void logInfo(string content)
        {
            try
            {
                //写入控制台
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ffff") + " " + content);

                // The lock is taken after the console write, so it orders only the file appends
                // and not the console output.
                LogWriteLock.EnterWriteLock();

                // One file per calendar day inside the startup folder, named by the full year,
                // month and day.
                string path = string.Format("{0}\\{1}.log", operationFilePath, DateTime.Now.ToString("yyyyMMdd"));
                if (!File.Exists(path))//不存在则创建文件
                {
                    Directory.CreateDirectory(operationFilePath);
                    StreamWriter sw = File.CreateText(path);
                    sw.Close();
                }
                File.AppendAllText(path, string.Format("{0}  {1}\r\n", DateTime.Now.ToString("HH:mm:ss fff"), content));  //添加日志


            }
            catch (Exception) { }
            finally
            {
                LogWriteLock.ExitWriteLock();
            }
        }


        public static void logError(string content)
        {
            try
            {
                LogWriteLock.EnterWriteLock();

                string path = string.Format("{0}\\{1}_error.log", operationFilePath, DateTime.Now.ToString("yyyyMMdd"));

                if (!File.Exists(path))//不存在则创建文件
                {
                    Directory.CreateDirectory(operationFilePath);
                    StreamWriter sw = File.CreateText(path);
                    sw.Close();
                }
                // Error lines carry the full date as well as the time, unlike the time-only prefix
                // that logInfo writes.
                File.AppendAllText(path, string.Format("{0}  {1}\r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"), content));  //添加日志
            }
            catch (Exception) { }
            finally
            {
                LogWriteLock.ExitWriteLock();
            }
        }

        public static void DeleteFile(string fileDirect, int saveDay)
        {
            try
            {
                DateTime dtNow = DateTime.Now;

                //统一转换为文件目录
                DirectoryInfo directoryInfo = new DirectoryInfo(fileDirect);

                if (directoryInfo.Exists)
                {
                    //获取当前目录下的所有文件夹
                    DirectoryInfo[] folders = directoryInfo.GetDirectories();

                    // Deletion goes ahead only when the attributes of fileDirect compare equal to
                    // Directory alone.
                    FileAttributes fileAttributes = File.GetAttributes(fileDirect);

                    //当前目录下的文件类型为文件夹
                    if (fileAttributes == FileAttributes.Directory)
                    {
                        //遍历所有文件夹
                        foreach (DirectoryInfo folder in folders)
                        {
                            //获取文件创建日期和当前时间的差值
                            TimeSpan diff = dtNow - folder.CreationTime;
                            // Days counts whole elapsed days and drops the remainder, so with
                            // saveDay 7 a folder 7 days 23 hours old is kept and one 8 days old is
                            // removed.
                            int day = diff.Days;

                            //如果大于保留天数,就删除
                            if (day > saveDay)
                            {
                                // Removes the folder and everything in it, while loose files
                                // directly in fileDirect are left alone; an exception here ends
                                // the rest of the pass silently.
                                Directory.Delete(folder.FullName, true);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
