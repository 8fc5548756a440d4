using Microsoft.AspNetCore.Components;

namespace HomeOfFootball
{
    /// <summary>The web UI's root component, at #app of wwwroot/index.html. The web UI's pages come from the maker's library, which is not in this repo.</summary>
    public class Main : ComponentBase
    {
    }
}

namespace HomeOfFootball.Pages
{
    /// <summary>The web UI's start page (its content is the maker's web UI).</summary>
    [Route("/")]
    public class Index : ComponentBase
    {
    }
}
