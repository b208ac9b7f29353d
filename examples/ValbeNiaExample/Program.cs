// The library's example: it does the host's part, connects to PORT and prints the machine's API
// version and status.
using System;
using System.Collections.Generic;
using Common.Utils;
using Leader.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ValbeNiaExample;

// The first argument names the port; without one, the example falls back to a fixed path.
string port = args.Length > 0 ? args[0] : "/tmp/api";
// A single setting held in memory; the service is handed only the section named by
// ValbeNiaService.ConfigSectionName, wrapped by SectionConfiguration as
// IConfiguration<ValbeNiaService>.
var configuration = new ConfigurationBuilder()
    .AddInMemoryCollection(new Dictionary<string, string> { ["Sysalio:ComPort"] = "1" })
    .Build();
var services = new ServiceCollection()
    .AddLogging(logging => logging.AddSimpleConsole(options => options.SingleLine = true))
    .AddSingleton<IConfiguration<ValbeNiaService>>(new SectionConfiguration<ValbeNiaService>(configuration.GetSection(ValbeNiaService.ConfigSectionName)))
    .BuildServiceProvider();

var machine = new ValbeNiaService(services);
if (!machine.SerialService.Connect(port))
{
    Console.WriteLine($"No connection on {port}");
    return 1;
}
// Because || stops at the first failure, the status is requested only after the version has come
// back, and both values are printed only when both calls succeeded.
if (!machine.GetVersion(out var version) || !machine.GetStatus(out var status))
{
    Console.WriteLine("The machine did not answer");
    return 1;
}
Console.WriteLine($"API version: {version}");
Console.WriteLine($"Status: mode {status.MachineMode}, coffee left {status.CoffeeMilkL.action}, coffee right {status.CoffeeMilkR.action}, water {status.Water.action}");
// Disconnect closes the link that Connect opened before the provider, and with it the logging it
// built, is disposed.
machine.SerialService.Disconnect();
services.Dispose();
return 0;
