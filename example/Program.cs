// Runs dloop in the plug-in's stand-in, commands on standard input (README.md).
Silverlight.Host.Run(new dloop.App());
