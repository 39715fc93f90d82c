<html><body><p>Stand-in page: no payment can be made here.</p></body></html>
