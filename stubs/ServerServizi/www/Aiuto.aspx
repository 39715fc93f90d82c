<html><body><p>Online help of IP via Email (stand-in page).</p></body></html>
