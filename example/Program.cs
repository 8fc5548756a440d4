Console.WriteLine(Example.Screen.Render());
