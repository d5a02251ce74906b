// One test a job of the game, each played from the start as a player plays it.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test starts its own Play on its own deck. The drawn card waits at (0, -20), and the current
/// player's flags wait on spawn points x = -10 to -4 along y = -20. The current player's crest sits
/// at y = -22.5 and the others at -22.
/// </summary>
public class JobTests
{
    /// <summary>
    /// A deck line gives a card name, its four sides and a count. This deck holds 20 of one
    /// straight road card, so the counter shows 19 once the first card is drawn.
    /// </summary>
    const string Roads = "road R F R F 20";

    [Fact]
    public void Menu_chooses_players_opens_the_letter_scrolls_and_starts()
    {
        // With start false the menu stays open. The count begins at 2, so one press of Up shows 3.
        var play = new Play(Roads, start: false);
        Assert.Contains("Players (0, 0) text \"3\"", play.Do("press Up", "look"));
        string opened = play.Do("press Letter", "look");
        Assert.Contains("Rules letter (0, 2) sprite letter-open", opened);
        Assert.Contains("Close letter (0, 3) button text \"Close\"", opened);
        // Opening the letter swaps the Letter button for the open letter and a Close button, and
        // closing swaps them back.
        Assert.DoesNotContain("Letter (0, 2)", opened);
        string closed = play.Do("press Close letter", "look");
        Assert.Contains("Letter (0, 2) button sprite letter-closed", closed);
        Assert.DoesNotContain("Close letter", closed);
        // In the menu, w and s move the camera half a unit up and back down.
        Assert.Contains("Main Camera (0, 0.5)", play.Do("key w", "look"));
        Assert.Contains("Main Camera (0, 0)", play.Do("key s", "look"));
        string started = play.Do("press Start", "look");
        Assert.DoesNotContain("Menu", started);
        Assert.Contains("Game Manager", started);
    }

    [Fact]
    public void Setup_shows_the_crests_the_first_players_flags_the_first_tile_and_a_drawn_card()
    {
        // The two lines give 5 + 4 = 9 cards. One is drawn at the start, so the spawner shows 8,
        // and the drawn card may be either kind.
        string screen = new Play("road R F R F 5\ncurve F F R R 4").Look();
        Assert.Contains("Erb 1 (-4, -22.5) text \"0\"", screen);
        Assert.Contains("Erb 2 (-2, -22) text \"0\"", screen);
        Assert.DoesNotContain("Erb 3", screen);
        Assert.Equal(7, Regex.Matches(screen, @"Flag 1\(Clone\) \(-\d+, -20\)").Count);
        Assert.DoesNotContain("Flag 2", screen);
        // The start tile at the origin is white and asks nothing of any side, shown as four
        // dashes.
        Assert.Contains("Tile(Clone) (0, 0) colour RGBA(1, 1, 1, 1) fits - - - -", screen);
        Assert.Contains("Spawner (0, -20) text \"8\"", screen);
        Assert.Matches(@"(road|curve)\(Clone\) \(0, -20\)", screen);
    }

    [Fact]
    public void A_card_turns_in_hand_lays_on_a_matching_tile_and_a_mismatch_is_refused()
    {
        var play = new Play("city-cap C F F F 20");
        // One r turn shifts the side list one place right, so C F F F becomes F C F F.
        Assert.Contains("city-cap(Clone) (0, -20) sides F C F F", play.Do("click 0 -20", "key r", "look"));
        string laid = play.Do("click 0 0", "look");
        Assert.Contains("city-cap(Clone) (0, 0) sides F C F F", laid);
        // The open tiles record what the laid card demands of them. The east neighbour's fourth
        // side must be C and the north neighbour's third must be F, so the sides run north, east,
        // south, west.
        Assert.Contains("Tile(Clone) (1, 0) colour RGBA(1, 1, 1, 1) fits - - - C", laid);
        Assert.Contains("Tile(Clone) (0, 1) colour RGBA(1, 1, 1, 1) fits - - F -", laid);

        play.Do("press End turn");
        string refused = play.Lay(1, 0) + play.Look();
        // Unturned, the card's fourth side is F where the tile at (1, 0) needs C. That tile turns
        // red and the card stays in hand, and the click at (0, 1) then lays it with its south F on
        // the needed F.
        Assert.Contains("Tile(Clone) (1, 0) colour RGBA(1, 0, 0, 1) fits - - - C", refused);
        Assert.DoesNotContain("exception", refused);
        Assert.Contains("city-cap(Clone) (0, 1) sides C F F F", play.Do("click 0 1", "look"));
    }

    [Fact]
    public void A_flag_claims_the_road_city_or_monastery_of_the_card_just_laid()
    {
        var road = new Play(Roads);
        // One turn makes R F R F into F R F R, so the road runs east and west and the flag sits a
        // third of a unit east.
        road.Lay(0, 0, turns: 1);
        road.Flag(0, 0, 0);
        Assert.Contains("Flag 1(Clone) (0.33, 0)", road.Look());
        // Setting the flag passes the turn: player 2's crest is now the raised one.
        Assert.Contains("(-2, -22.5)", road.Crest(2));

        var city = new Play("city-cap C F F F 5");
        city.Lay(0, 0);
        city.Flag(0, 0, 0);
        Assert.Contains("Flag 1(Clone) (0, 0.33)", city.Look());

        var monastery = new Play("monastery F F F F 5 monastery");
        monastery.Lay(0, 0);
        monastery.Flag(0, 0, 0);
        Assert.Contains("Flag 1(Clone) (0, 0)", monastery.Look());
    }

    [Fact]
    public void On_a_card_with_road_and_city_the_buttons_choose_what_the_flag_claims()
    {
        var play = new Play("city-road C R F R 20 double");
        play.Lay(0, 0);
        // Flag(0, 0, 0) takes the flag at x = -10 and drops it on the origin card. Because this
        // card is marked double, the drop shows Road and City buttons instead of setting the flag.
        string asked = play.Flag(0, 0, 0) + play.Look();
        Assert.Contains("Road (-2, -24) button", asked);
        Assert.Contains("City (0, -24) button", asked);
        string city = play.Do("press City", "look");
        Assert.Contains("Flag 1(Clone) (0, 0.33)", city);
        Assert.DoesNotContain("Road (-2, -24)", city);

        // Player 2 lays at (1, 0), where its west R meets the first card's east R.
        play.Lay(1, 0);
        play.Flag(0, 1, 0);
        Assert.Contains("Flag 2(Clone) (1.33, 0)", play.Do("press Road", "look"));

        var monastery = new Play("monastery-road F F R F 5 ending double monastery");
        monastery.Lay(0, 0);
        monastery.Flag(0, 0, 0);
        // On this card the City button sets the flag at the centre, on the monastery.
        Assert.Contains("Flag 1(Clone) (0, 0)", monastery.Do("press City", "look"));
    }

    [Fact]
    public void Closed_roads_and_cities_pay_the_flags_owner_and_send_the_flag_home()
    {
        var road = new Play("junction F R R R 20 ending");
        road.Lay(0, 0);
        road.Flag(0, 0, 0);
        road.Lay(0, -1, turns: 1);
        // Player 2's card, turned to R F R R, puts its north R on the origin's south R. The
        // two-card road closes and pays the flag's owner 2.
        Assert.Equal("2", road.Score(1));
        // The paid flag leaves the board and is back on spawn point 0 when player 1's turn
        // returns.
        Assert.DoesNotContain("Flag 1", road.Look());
        road.Do("press End turn");
        Assert.Contains("Flag 1(Clone) (-10, -20)", road.Look());

        var city = new Play("city-cap C F F F 20");
        city.Lay(0, 0);
        city.Flag(0, 0, 0);
        // Two turns make C F F F into F F C F, so the caps' cities meet. This two-card city pays
        // 4.
        city.Lay(0, 1, turns: 2);
        Assert.Equal("4", city.Score(1));

        // A ring of corners joins player 1's city and player 2's; the last card meets player 1's
        // flag twice, and each owner is paid once.
        var ring = new Play("city-corner C F F C 30");
        ring.Lay(0, 0, turns: 1);
        ring.Flag(0, 0, 0);
        // Throwing the drawn card in the bin ends player 2's turn without laying.
        ring.Do("click 0 -20", "click 5 -20", "press Bin");
        // Each lap lays one corner and ends the turn, so the players alternate round the ring.
        foreach (var (x, y, turns) in new[] { (0, -1, 3), (1, -1, 2), (2, -1, 3), (2, 0, 1), (2, 1, 2) })
        {
            ring.Lay(x, y, turns);
            ring.Do("press End turn");
        }
        ring.Lay(1, 1, turns: 3);
        ring.Flag(0, 1, 1);
        ring.Lay(1, 0);
        ring.Do("press End turn");
        ring.Lay(0, 1, turns: 2);
        Assert.Equal("8", ring.Score(1));
        Assert.Equal("8", ring.Score(2));
    }

    [Fact]
    public void A_monastery_ringed_by_eight_cards_pays_nine_or_holds_them_for_a_flag_on_it()
    {
        var play = new Play("monastery F F F F 20 monastery");
        play.Lay(0, 0);
        play.Flag(0, 0, 0);
        foreach (var (x, y) in new[] { (1, 0), (1, 1), (0, 1), (-1, 1), (-1, 0), (-1, -1), (0, -1) })
        {
            play.Lay(x, y);
            play.Do("press End turn");
        }
        // The seven laps leave one neighbour empty, and an unfinished ring pays nothing. Player 1
        // lays the eighth and is paid 9.
        Assert.Equal("0", play.Score(1));
        play.Lay(1, -1);
        Assert.Equal("9", play.Score(1));

        var held = new Play("monastery F F F F 20 monastery");
        // No flag is set here. Eight cards surround (1, 0) before the monastery is laid there, so
        // it closes at once but pays only when player 1 flags it.
        foreach (var (x, y) in new[] { (0, 0), (0, 1), (1, 1), (2, 1), (2, 0), (2, -1), (1, -1), (0, -1) })
        {
            held.Lay(x, y);
            held.Do("press End turn");
        }
        held.Lay(1, 0);
        Assert.Equal("0", held.Score(1));
        held.Flag(0, 1, 0);
        Assert.Equal("9", held.Score(1));
    }

    [Fact]
    public void A_turn_ends_only_after_a_card_is_laid_and_passes_round_the_players()
    {
        var play = new Play(Roads);
        // Without a laid card, End turn does nothing: player 1 stays raised and the counter stays
        // at 19.
        string early = play.Do("press End turn", "look");
        Assert.Contains("Erb 1 (-4, -22.5)", early);
        Assert.Contains("Spawner (0, -20) text \"19\"", early);

        play.Lay(0, 0);
        // After a card is laid, End turn raises player 2, shows player 2's seven flags, and draws
        // a new card.
        string next = play.Do("press End turn", "look");
        Assert.Contains("Erb 1 (-4, -22)", next);
        Assert.Contains("Erb 2 (-2, -22.5)", next);
        Assert.Equal(7, Regex.Matches(next, @"Flag 2\(Clone\) \(-\d+, -20\)").Count);
        Assert.DoesNotContain("Flag 1", next);
        Assert.Contains("Spawner (0, -20) text \"18\"", next);
        Assert.Contains("road(Clone) (0, -20)", next);

        play.Lay(0, 1);
        string back = play.Do("press End turn", "look");
        Assert.Contains("Erb 1 (-4, -22.5)", back);
        Assert.Contains("Flag 1(Clone) (-10, -20)", back);
    }

    [Fact]
    public void The_bin_opens_under_the_card_throws_it_away_and_is_gone_after_five_turns()
    {
        var play = new Play(Roads);
        // Dropping the held card over the bin opens it, and a click at (5, -17) shuts it.
        Assert.Contains("Bin (5, -20) button sprite bin-opened", play.Do("click 0 -20", "click 5 -20", "look"));
        Assert.Contains("Bin (5, -20) button sprite bin-closed", play.Do("click 5 -17", "look"));
        // Pressing the open bin throws the card away and passes the turn. Only the newly drawn
        // road remains, and the counter falls to 18.
        string thrown = play.Do("click 0 -20", "click 5 -20", "press Bin", "look");
        Assert.Single(Regex.Matches(thrown, @"road\(Clone\) \(0, -20\)"));
        Assert.Contains("Erb 2 (-2, -22.5)", thrown);
        Assert.Contains("Spawner (0, -20) text \"18\"", thrown);
        // These four laps make five throws in all, and the bin still stands after them. The sixth
        // throw removes it.
        for (int turn = 2; turn <= 5; turn++)
        {
            play.Do("click 0 -20", "click 5 -20", "press Bin");
        }
        Assert.Contains("Bin (5, -20)", play.Look());
        play.Do("click 0 -20", "click 5 -20", "press Bin");
        Assert.DoesNotContain("Bin", play.Look());
    }

    [Fact]
    public void Ending_the_game_pays_unfinished_roads_and_shows_the_crests_in_score_order()
    {
        var play = new Play(Roads);
        play.Lay(0, 0);
        play.Flag(0, 0, 0);
        play.Lay(1, 0);
        play.Flag(0, 1, 0);
        play.Lay(1, 1);
        // Player 2's road has two cards and player 1's has one. End pays each unfinished road one
        // point a card, so player 2 wins 2 to 1.
        string end = play.Do("press End turn", "key d", "press End", "look");
        Assert.Contains("Winner text (0, 4) text \"The winner is player 2\"", end);
        // The end screen sets the crests left to right by score.
        Assert.Contains("Erb 2(Clone) (-4, 2) text \"2\"", end);
        Assert.Contains("Erb 1(Clone) (-2, 2) text \"1\"", end);
        Assert.DoesNotContain("End turn", end);
        // End returns the camera to the origin despite the d pan.
        Assert.Contains("Main Camera (0, 0)", end);
    }

    [Fact]
    public void The_camera_pans_half_a_unit_a_key()
    {
        var play = new Play(Roads);
        // Two presses of d give x = 1 and one w gives y = 0.5. Then a and s each take off half a
        // unit.
        Assert.Contains("Main Camera (1, 0.5)", play.Do("key d", "key d", "key w", "look"));
        Assert.Contains("Main Camera (0.5, 0)", play.Do("key a", "key s", "look"));
    }
}
