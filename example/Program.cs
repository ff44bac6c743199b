// Example host: does the game's and BepInEx's part, so that PeakFilter can be started and driven
// here without either. See README.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BepInEx;
using UnityEngine;

namespace PeakFilter.Example
{
    /// <summary>
    /// Reads host events from standard input, one per line, and feeds each line to a single
    /// GameHost until the input ends.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <game folder> [game language]");
                // Exit code 2 means the game folder was not given, and no host is created.
                return 2;
            }

            // The using block disposes the host once the input ends, which destroys the plugin's
            // GameObject and the camera.
            using (GameHost host = new GameHost(args[0], args.Length > 1 ? args[1] : null))
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    try
                    {
                        host.Run(line);
                    }
                    catch (Exception e)
                    {
                        // A bad line only skips that line, so later lines still run; the message
                        // comes from the innermost exception.
                        Console.Error.WriteLine("skipped \"" + line + "\": " + e.GetBaseException().Message);
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Loads the plugin as BepInEx does, then runs a frame for each host event: the game locks
    /// and hides the cursor as it does in play, then Update, OnGUI for each mouse event, and a
    /// Repaint. Disposing it quits the game.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        private readonly GameObject cameraObject;
        private readonly Camera camera;
        /// <summary>
        /// The last mouse position set by Frame; SendEvent gives it to both the Layout pass and the
        /// event itself.
        /// </summary>
        private Vector2 mouse;

        public GameHost(string gameFolder, string language)
        {
            // This must come before AddComponent<Plugin>, because the BaseUnityPlugin constructor
            // reads Paths.ConfigPath to build the plugin's ConfigFile path.
            Paths.ConfigPath = Path.Combine(gameFolder, "BepInEx", "config");
            Screen.SetResolution(1920, 1080, true);
            if (language != null)
            {
                // The name is matched ignoring case; an unknown name throws here, outside Main's
                // try, so the program stops.
                LocalizedText.CURRENT_LANGUAGE = (LocalizedText.Language)Enum.Parse(typeof(LocalizedText.Language), language, true);
            }
            // The MainCamera tag is what makes Camera.main return this camera.
            cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
            camera = cameraObject.AddComponent<Camera>();
            Loader = new GameObject("BepInEx_Manager");
            Loader.AddComponent<Plugin>();
        }

        /// <summary>
        /// The GameObject that holds the plugin, as BepInEx's loader makes it.
        /// </summary>
        public GameObject Loader { get; }

        /// <summary>
        /// One line of host events: key NAME, click X Y, drag X1 Y1 X2 Y2, wait MS, resolution W H,
        /// screen, or render IN.ppm OUT.ppm.
        /// </summary>
        public void Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // An empty or blank line leaves no words, so FirstOrDefault gives null and the default
            // case throws.
            switch (words.FirstOrDefault())
            {
                case "key":
                    // The key is held for this one frame only, because Frame clears the keys again
                    // at its end.
                    Frame(new[] { (KeyCode)Enum.Parse(typeof(KeyCode), words[1]) });
                    break;
                case "click":
                    Frame(new KeyCode[0], (EventType.MouseDown, Point(words, 1)), (EventType.MouseUp, Point(words, 1)));
                    break;
                case "drag":
                    // A drag presses at the first point, then moves and releases at the second,
                    // all within one frame; for example, "drag 10 20 300 400" presses at 10,20 and
                    // releases at 300,400.
                    Frame(new KeyCode[0], (EventType.MouseDown, Point(words, 1)), (EventType.MouseDrag, Point(words, 3)), (EventType.MouseUp, Point(words, 3)));
                    break;
                case "wait":
                    Stopwatch clock = Stopwatch.StartNew();
                    int milliseconds = int.Parse(words[1], CultureInfo.InvariantCulture);
                    // The loop runs at least one frame, even for "wait 0", at about one frame
                    // every 16 ms until the time has passed.
                    do
                    {
                        Frame(new KeyCode[0]);
                        Thread.Sleep(16);
                    }
                    while (clock.ElapsedMilliseconds < milliseconds);
                    break;
                case "resolution":
                    Vector2 size = Point(words, 1);
                    // A frame follows so that the plugin sees the new screen size before the next
                    // event.
                    Screen.SetResolution((int)size.x, (int)size.y, true);
                    Frame(new KeyCode[0]);
                    break;
                case "screen":
                    Frame(new KeyCode[0]);
                    // The frame runs first so that the list reflects this frame's drawing; entries
                    // with an empty key are left out, and F0 rounds each rectangle to whole
                    // pixels.
                    foreach (var drawn in GUI.Drawn.Where(drawn => drawn.Key != ""))
                    {
                        Console.WriteLine("{0} @ {1:F0},{2:F0} {3:F0}x{4:F0}", drawn.Key, drawn.Value.x, drawn.Value.y, drawn.Value.width, drawn.Value.height);
                    }
                    Console.WriteLine("cursor: {0}, {1}", Cursor.lockState, Cursor.visible ? "visible" : "hidden");
                    break;
                case "render":
                    Texture2D picture = ReadPpm(words[1]);
                    WritePpm(words[2], Render(picture), picture.width, picture.height);
                    break;
                default:
                    throw new FormatException("unknown event");
            }
        }

        /// <summary>
        /// The camera draws the picture in a frame; returns the frame as the player sees it.
        /// </summary>
        public Color[] Render(Texture2D picture)
        {
            // Each call makes a new RenderTexture the size of the picture.
            camera.targetTexture = new RenderTexture(picture.width, picture.height, 24);
            Graphics.Blit(picture, camera.targetTexture);
            // One frame runs between the copy and the render, so the plugin gets its Update and
            // GUI events before the camera draws.
            Frame(new KeyCode[0]);
            camera.Render();
            // ReadPixels reads from RenderTexture.active, so the camera's target is made active
            // for the read and the active texture is cleared afterwards.
            RenderTexture.active = camera.targetTexture;
            Texture2D frame = new Texture2D(picture.width, picture.height);
            frame.ReadPixels(new Rect(0, 0, picture.width, picture.height), 0, 0);
            RenderTexture.active = null;
            // GetPixels lists the bottom row first, so WritePpm writes the rows in reverse.
            return frame.GetPixels();
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(Loader);
            UnityEngine.Object.Destroy(cameraObject);
        }

        private void Frame(KeyCode[] keys, params (EventType type, Vector2 at)[] mouseEvents)
        {
            // The lock and the hidden cursor are set again in every frame, so a change the plugin
            // makes to them lasts only until the next frame.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            Input.SetKeysDown(keys);
            Loader.SendMessage("Update");
            foreach (var mouseEvent in mouseEvents)
            {
                mouse = mouseEvent.at;
                SendEvent(mouseEvent.type);
            }
            // Each frame ends with a Repaint pass, after all of its mouse events.
            SendEvent(EventType.Repaint);
            // Calling it with no keys releases the keys pressed for this frame.
            Input.SetKeysDown();
        }

        /// <summary>
        /// As in Unity, each event's OnGUI pass comes after a Layout pass.
        /// </summary>
        private void SendEvent(EventType type)
        {
            GUI.SendEvent(Loader, new Event { type = EventType.Layout, mousePosition = mouse });
            GUI.SendEvent(Loader, new Event { type = type, mousePosition = mouse });
        }

        private static Vector2 Point(string[] words, int index)
        {
            // Reads two numbers in a row starting at index, in the invariant culture; a missing
            // number throws, and Main then skips the line.
            return new Vector2(float.Parse(words[index], CultureInfo.InvariantCulture), float.Parse(words[index + 1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads a binary PPM (P6, 8 bits a channel); its top row becomes the texture's top row.
        /// </summary>
        private static Texture2D ReadPpm(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            string[] header = new string[4];
            int position = 0;
            for (int i = 0; i < header.Length; i++)
            {
                // Skips whitespace and any comment, which runs from # to the end of its line,
                // before each of the four header fields.
                while (char.IsWhiteSpace((char)data[position]) || data[position] == '#')
                {
                    position = data[position] == '#' ? Array.IndexOf(data, (byte)'\n', position) : position + 1;
                }
                int start = position;
                while (!char.IsWhiteSpace((char)data[position]))
                {
                    position++;
                }
                // The fields are, in order, the magic number, the width, the height and the
                // largest channel value.
                header[i] = Encoding.ASCII.GetString(data, start, position - start);
            }
            // Steps over the single whitespace byte that ends the header, so position is now on
            // the first pixel byte.
            position++;
            if (header[0] != "P6" || header[3] != "255")
            {
                throw new FormatException(path + " is not a binary PPM with 8 bits a channel");
            }

            int width = int.Parse(header[1], CultureInfo.InvariantCulture), height = int.Parse(header[2], CultureInfo.InvariantCulture);
            Texture2D picture = new Texture2D(width, height);
            for (int row = 0; row < height; row++)
            {
                for (int column = 0; column < width; column++, position += 3)
                {
                    // The file's row 0 is its top row and a texture's y 0 is its bottom row, so a
                    // 1080-row file puts row 0 at y 1079.
                    picture.SetPixel(column, height - 1 - row, new Color(data[position] / 255f, data[position + 1] / 255f, data[position + 2] / 255f));
                }
            }
            return picture;
        }

        private static void WritePpm(string path, Color[] pixels, int width, int height)
        {
            byte[] header = Encoding.ASCII.GetBytes("P6\n" + width + " " + height + "\n255\n");
            byte[] data = new byte[header.Length + pixels.Length * 3];
            header.CopyTo(data, 0);
            int position = header.Length;
            // Rows are written from the texture's top (y = height - 1) down to y 0, so the file's
            // first row is the image's top.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < width; column++)
                {
                    Color pixel = pixels[row * width + column];
                    // Each channel is scaled to 0..255 and rounded, so 1 becomes 255 and 0.2
                    // becomes 51.
                    data[position++] = (byte)Mathf.RoundToInt(pixel.r * 255f);
                    data[position++] = (byte)Mathf.RoundToInt(pixel.g * 255f);
                    data[position++] = (byte)Mathf.RoundToInt(pixel.b * 255f);
                }
            }
            File.WriteAllBytes(path, data);
        }
    }
}
