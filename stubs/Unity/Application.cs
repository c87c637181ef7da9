// Stand-in for the Unity engine (UnityEngine): the player's settings, the system, the console,
// and Android's Java bridge, which exists for the compiler only.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class Application
    {
        // Set by the start, as the build settings would: the player's folder holds "<productName>_Data".
        public static string productName = "", version = "", persistentDataPath = "", dossier = "";

        public static string dataPath
        {
            get { return dossier + "/" + productName + "_Data"; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (Path.DirectorySeparatorChar == '\\')
                    return RuntimePlatform.WindowsPlayer;
                return Directory.Exists("/System/Library") ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static void OpenURL(string url)
        {
            // Unity opens the address in the system's browser; this stub only prints it.
            Console.WriteLine("OpenURL : " + url);
        }
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType
        {
            // Always Desktop here, while Unity reports the device it runs on.
            get { return DeviceType.Desktop; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            // This stub gives a fixed 1280 by 720, while Unity gives the current screen or window
            // size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Avertissement : " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Erreur : " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception : " + exception);
        }
    }

    public class AndroidJavaObject
    {
        protected AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            throw new PlatformNotSupportedException(className);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new PlatformNotSupportedException(fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException(methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new PlatformNotSupportedException(className);
        }
    }
}
